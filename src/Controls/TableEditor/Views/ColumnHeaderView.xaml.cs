using System.Windows.Controls;

namespace Controls.TableEditor.Views
{
    /// <summary>
    /// The interaction logic for ColumnHeaderView.xaml; the drag and drop behavior looks for it
    /// under the pointer.
    /// </summary>
    internal partial class ColumnHeaderView : UserControl
    {
        public ColumnHeaderView()
        {
            InitializeComponent();
        }
    }
}
