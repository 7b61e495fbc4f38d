/*
 * Hosts the Z-dimension selection view in a window; when the view model asks to close, the handler
 * copies the request's value into DialogResult and then closes.
 */
using System.Windows;
using EnumerableExtensions = Common.Extensions.EnumerableExtensions;

namespace GalveRia.AddTablesDialog
{
    public partial class SelectZDimensionsDialog : Window
    {
        public SelectZDimensionsDialog()
        {
            InitializeComponent();
        }

        internal void SelectZDimensionsViewModel_RequestClose(object sender, Data.RequestCloseEventArgs e)
        {
            DialogResult = e.Value;
            Close();
        }
    }
}
