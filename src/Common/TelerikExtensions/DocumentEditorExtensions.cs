/*
 * Editing helpers over an IDocumentEditor: one inserts text as a new span styled from a
 * StyleDefinition, and the other deletes everything between two positions.
 */
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace Common.TelerikExtensions
{
    public static class DocumentEditorExtensions
    {
        public static void InsertInline(this IDocumentEditor editor, string text, StyleDefinition styleDefinition)
        {
            var span = new Span(text);
            span.CopyPropertiesFromStyle(styleDefinition);

            editor.InsertInline(span);
        }

        public static void RemoveRange(this IDocumentEditor editor, DocumentPosition fromPosition,
            DocumentPosition toPosition)
        {
            // Deletion works by selecting the range first, so the document's own selection is
            // replaced by the deleted range.
            editor.Document.Selection.Select(fromPosition, toPosition);
            editor.Delete(false);
        }
    }
}
