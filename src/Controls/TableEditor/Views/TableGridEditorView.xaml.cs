using System.Windows.Controls;

namespace Controls.TableEditor.Views
{
    /// <summary>
    /// The interaction logic for TableGridEditorView.xaml
    /// </summary>
    public partial class TableGridEditorView : UserControl
    {
        /// <summary>
        /// Code-behind for the grid editor view; its logic lives in the bound view model.
        /// </summary>
        public TableGridEditorView()
        {
            InitializeComponent();
        }
    }
}
