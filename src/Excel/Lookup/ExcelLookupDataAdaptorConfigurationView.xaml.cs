/*
 * Code-behind for a WPF user control that builds its XAML-declared content when it is constructed.
 */
using System.Windows.Controls;

namespace Excel.Lookup
{
    /// <summary>
    /// Interaction logic for ExcelLookupDataAdaptorConfigurationView.xaml
    /// </summary>
    public partial class ExcelLookupDataAdaptorConfigurationView : UserControl
    {
        #region constructor

        public ExcelLookupDataAdaptorConfigurationView()
        {
            // Without this generated call, none of the elements declared in the XAML are created.
            this.InitializeComponent();
        }

        #endregion
    }
}
