using System.Windows.Controls;

namespace Controls.TableEditor.Views
{
    /// <summary>
    /// The interaction logic for TypedDimensionRowHeaderView.xaml
    /// </summary>
    internal partial class TypedDimensionRowHeaderView : UserControl
    {
        /// <summary>
        /// Code-behind for the typed dimension row header; its behavior is declared in XAML.
        /// </summary>
        public TypedDimensionRowHeaderView()
        {
            InitializeComponent();
        }
    }
}
