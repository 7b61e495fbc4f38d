/*
 * Exposes the active Telerik document editor in a settable slot, along with comment and field-code
 * display state, the rich text box command set, and focus and layout refresh calls.
 */
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace Services.Contracts.CurrentDocument
{
    public interface ICurrentDocumentEditorService
    {
        IDocumentEditor CurrentDocumentEditor { get; set; }

        /// <summary>
        /// ShowComments and FieldDisplayMode are read-only here, while ShowAllFieldCodes can also
        /// be set.
        /// </summary>
        bool ShowComments { get; }

        bool ShowAllFieldCodes { get; set; }

        FieldDisplayMode FieldDisplayMode { get; }

        RichTextBoxCommands Commands { get; }

        void Focus();

        void InvalidateEditorLayout();

        void InvalidateVisual();

        void UpdateEditorLayout();
    }
}
