/*
 * Code-behind that only loads the XAML content of the locked-file dialog view.
 */
using System.Windows.Controls;

namespace DocumentManagement.OpenFile.Views
{
    internal sealed partial class OpenLockedFileActionDialogView : UserControl
    {
        public OpenLockedFileActionDialogView()
        {
            InitializeComponent();
        }
    }
}
