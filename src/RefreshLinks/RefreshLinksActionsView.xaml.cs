using System.Windows.Controls;

namespace RefreshLinks
{
    /// <summary>
    /// Interaction logic for RefreshLinksActionsView.xaml
    /// </summary>
    public partial class RefreshLinksActionsView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML. The data comes from the dialog's content binding.
        /// </summary>
        public RefreshLinksActionsView()
        {
            InitializeComponent();
        }
    }
}
