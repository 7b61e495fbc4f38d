using System.Windows;
using System.Windows.Controls;

namespace HFM.Controls
{
    /// <summary>
    /// Interaction logic for HFMSingleEditControl.xaml
    /// </summary>
    public partial class HFMSingleEditControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HFMSingleEditControl"/> class.
        /// </summary>
        public HFMSingleEditControl()
        {
            // Creates the connection box, the eight point-of-view selectors and the cell text box.
            this.InitializeComponent();
        }
    }
}
