using System.Windows.Controls;

namespace GalveRia.AddTablesDialog
{
    /// <summary>
    /// Interaction logic for SelectZDimensionsView.xaml
    /// </summary>
    public partial class SelectZDimensionsView : UserControl
    {
        /// <summary>
        /// Holds no logic; the selection state lives in SelectZDimensionsViewModel.
        /// </summary>
        public SelectZDimensionsView()
        {
            InitializeComponent();
        }
    }
}
