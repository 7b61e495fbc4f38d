// Stands in for Telerik UI for WPF's PasteCommand: the rich text box's paste, which pastes the
// clipboard at the caret through the box.
namespace Telerik.Windows.Documents.RichTextBoxCommands
{
    using Telerik.Windows.Controls;

    public class PasteCommand : RichTextBoxCommandBase
    {
        public PasteCommand(RadRichTextBox editor) : base(editor) { }

        protected override void ExecuteOverride(object parameter) => AssociatedRichTextBox.Paste();
    }
}
