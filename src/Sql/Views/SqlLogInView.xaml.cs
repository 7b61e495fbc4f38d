/*
 * Code-behind for the SQL log-in dialog view; the constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace Sql.Views
{
    internal partial class SqlLogInView
    {
        public SqlLogInView()
        {
            InitializeComponent();
        }
    }
}
