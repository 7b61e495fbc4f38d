/*
 * Code-behind for the multi-adaptor configuration user control; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace NetSuite
{
    /// <summary>
    /// Interaction logic for NetSuiteMultiAdaptorConfigurationView.xaml
    /// </summary>
    public partial class NetSuiteMultiAdaptorConfigurationView : UserControl
    {
        public NetSuiteMultiAdaptorConfigurationView()
        {
            InitializeComponent();
        }
    }
}
