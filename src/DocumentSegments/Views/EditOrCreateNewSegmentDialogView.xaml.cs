/*
 * Code-behind for the edit-or-create segment dialog view, whose only work is loading its
 * XAML-defined content.
 */
namespace DocumentSegments.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EditOrCreateNewSegmentDialogView.xaml.
    /// </summary>
    internal sealed partial class EditOrCreateNewSegmentDialogView : UserControl
    {
        public EditOrCreateNewSegmentDialogView()
        {
            this.InitializeComponent();
        }
    }
}
