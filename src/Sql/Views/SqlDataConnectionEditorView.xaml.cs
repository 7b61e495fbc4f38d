/*
 * Code-behind for the SQL connection editor view; the constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sql.Views
{
    internal partial class SqlDataConnectionEditorView
    {
        public SqlDataConnectionEditorView()
        {
            InitializeComponent();
        }
    }
}
