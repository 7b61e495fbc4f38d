using System.Windows.Controls;

namespace Controls.TableEditor.Views
{
    /// <summary>
    /// The interaction logic for ColumnResizeGripView.xaml
    /// </summary>
    internal partial class ColumnResizeGripView : UserControl
    {
        /// <summary>
        /// Code-behind for the column resize grip; its behavior is declared in XAML.
        /// </summary>
        public ColumnResizeGripView()
        {
            InitializeComponent();
        }
    }
}
