/*
 * Code-behind for the single data adaptor configuration view; its constructor only loads the XAML
 * markup.
 */
using System.Windows.Controls;

namespace OneStream.SingleDataAdaptorConfiguration
{
    internal partial class SingleDataAdaptorConfigurationView : UserControl
    {
        public SingleDataAdaptorConfigurationView()
        {
            InitializeComponent();
        }
    }
}
