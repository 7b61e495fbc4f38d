/*
 * Code-behind for the authority selection control; it only loads its markup.
 */
using System.Windows.Controls;

namespace DocumentCreationInfrastructure.Views
{
    public partial class AuthoritySelectionView : UserControl
    {
        public AuthoritySelectionView() => InitializeComponent();
    }
}
