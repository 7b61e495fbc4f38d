/*
 * Code-behind for the data connection editor view; its constructor only calls InitializeComponent
 * to build the UI declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DataAdaptors.Common.Properties;

namespace OneStream.DataConnectionEditor
{
    /// <summary>
    ///     Interaction logic for DataConnectionEditorView.xaml
    /// </summary>
    internal partial class DataConnectionEditorView : UserControl
    {
        public DataConnectionEditorView()
        {
            InitializeComponent();
        }
    }
}
