using System.Windows.Controls;

namespace GalveRia.TablesImportDialog
{
    /// <summary>
    /// Interaction logic for TablesImportView.xaml
    /// </summary>
    public partial class TablesImportView : UserControl
    {
        /// <summary>
        /// Displays the import validation rows in a read-only grid with a close button.
        /// </summary>
        public TablesImportView()
        {
            InitializeComponent();
        }
    }
}
