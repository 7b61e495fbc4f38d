/*
 * Code-behind for the combined recent documents and places view; its markup defines the content.
 */
using System.Windows.Controls;

namespace RecentDocuments.Views
{
    public sealed partial class RecentDocumentsAndPlacesView : UserControl
    {
        public RecentDocumentsAndPlacesView()
        {
            InitializeComponent();
        }
    }
}
