/*
 * Code-behind for the single-adaptor configuration view; the constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows;
using Common;
using NetSuite.ConnectionEditorForm;

using NetSuite.DataConnections;

namespace NetSuite
{
    /// <summary>
    /// Interaction logic for NetSuiteDataAdaptorConfigurationView.xaml
    /// </summary>
    public partial class NetSuiteDataAdaptorConfigurationView
    {
        public NetSuiteDataAdaptorConfigurationView()
        {
            InitializeComponent();
        }
    }
}
