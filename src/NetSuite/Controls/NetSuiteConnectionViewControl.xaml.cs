/*
 * WPF user control code-behind whose constructor only loads the markup from its XAML file through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace NetSuite.Controls
{
    /// <summary>
    /// Interaction logic for NetSuiteConnectionViewControl.xaml
    /// </summary>
    public partial class NetSuiteConnectionViewControl : UserControl
    {
        public NetSuiteConnectionViewControl()
        {
            InitializeComponent();
        }
    }
}
