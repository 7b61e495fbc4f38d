using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common;
using EnsureThat;

namespace Excel.NamedRange
{
    /// <summary>
    /// Interaction logic for ExcelNamedRangeDataAdaptorConfigurationView.xaml
    /// </summary>
    public partial class ExcelNamedRangeDataAdaptorConfigurationView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelNamedRangeDataAdaptorConfigurationView"/> class.
        /// </summary>
        public ExcelNamedRangeDataAdaptorConfigurationView()
        {
            // Loads the XAML layout and creates the named controls; they stay null until this
            // runs, so nothing that touches them may come before it.
            InitializeComponent();
        }
    }
}
