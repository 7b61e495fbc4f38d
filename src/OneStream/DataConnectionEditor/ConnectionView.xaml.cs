/*
 * Code-behind for the connection view; its constructor only calls InitializeComponent, which
 * builds the UI declared in the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using DataAdaptors.Common.Properties;
using Telerik.Windows.Controls;

namespace OneStream.DataConnectionEditor
{
    /// <summary>
    ///     Interaction logic for ConnectionView.xaml
    /// </summary>
    internal partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
