/*
 * Code-behind for the edit-or-create segment folder dialog; its constructor only loads the content
 * defined in the matching XAML.
 */
using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for EditOrCreateNewSegmentFolderDialogView.xaml.
    /// </summary>
    internal sealed partial class EditOrCreateNewSegmentFolderDialogView : UserControl
    {
        public EditOrCreateNewSegmentFolderDialogView()
        {
            this.InitializeComponent();
        }
    }
}
