/*
 * Turns the line holding the caret, or holding the start of the selection, into a numbered note.
 * At the start of that line it inserts a NoteNumber sequence field followed by "." and a tab. It
 * then wraps the field in a bookmark named from the note name and applies the "Note" paragraph
 * style. Execute keeps a fixed order because each helper moves the shared caret or selection of
 * the current editor, and the next step reads it. The caret is moved back to its saved position at
 * the end.
 */
using Bookmarks.Services.CommandsAndQueries;
using Common.Helpers;
using Common.ServiceInfrastructure;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace Bookmarks.Services.Handlers
{
    internal sealed class InsertNoteNumberCommandHandler : IInsertNoteNumberCommandHandler
    {
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;

        public InsertNoteNumberCommandHandler(ICurrentDocumentEditorService currentDocumentEditorService)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();

            _currentDocumentEditorService = currentDocumentEditorService;
        }

        public void Execute(InsertNoteNumberCommand command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();
            var editor = _currentDocumentEditorService.CurrentDocumentEditor;
            // We need to reset the formatting to what we expect for the "Note" paragraph style.
            editor.ClearAllFormatting();
            // Captured before any movement so RestoreCaretPosition can return to it after the
            // insertions.
            var caretPosition = GetCurrentCaretPosition(editor);
            // With a selection, the note goes on the line where the selection starts. The old
            // selection is cleared so that InsertNote's AddSelectionStart and AddSelectionEnd
            // describe the only range to bookmark.
            TryMoveCaretPositionToSelectionStart(editor);
            MoveCaretPositionToLineStart(editor);
            InsertNote(editor, command.NoteName);
            // Runs before the caret is restored, so the style lands on the paragraph that just
            // received the note, even if the saved caret was in another paragraph.
            SetEditorNoteStyleName(editor);
            RestoreCaretPosition(editor, caretPosition);
        }

        private static DocumentPosition GetCurrentCaretPosition(IDocumentEditor editor)
        {
            return new DocumentPosition(editor.Document.CaretPosition);
        }

        private static void TryMoveCaretPositionToSelectionStart(IDocumentEditor editor)
        {
            if (!DoesDocumentContainSelection(editor))
            {
                return;
            }

            editor.Document.CaretPosition.MoveToPosition(editor.Document.Selection.Ranges.First.StartPosition);
            editor.Document.Selection.Clear();
        }

        private static bool DoesDocumentContainSelection(IDocumentEditor editor)
        {
            return !editor.Document.Selection.IsEmpty;
        }

        private static void MoveCaretPositionToLineStart(IDocumentEditor editor)
        {
            editor.Document.CaretPosition.MoveToCurrentLineStart();
        }

        private void InsertNote(IDocumentEditor editor, string noteName)
        {
            // Trimmed, then converted to the stored bookmark form that
            // GetAllReferencesQueryHandler maps back with FromAnnotationRangeName.
            var trimmedNoteName = NoteNameHelper.ToAnnotationRangeName(noteName.Trim());
            // The range runs from the position returned by InsertSequentialField to just before
            // the inserted "." and tab. As a result, the bookmark covers the number field and not
            // the punctuation.
            editor.Document.Selection.AddSelectionStart(InsertSequentialField(editor, CreateSequentialField()));
            editor.Document.Selection.AddSelectionEnd(GetEndCaretPositionToInsert(editor));
            editor.InsertBookmark(trimmedNoteName);
        }

        private DocumentPosition InsertSequentialField(IDocumentEditor editor, SequentialField sequentialField)
        {
            var startCaretPosition = new DocumentPosition(editor.Document.CaretPosition);
            editor.InsertField(sequentialField, _currentDocumentEditorService.FieldDisplayMode);
            InsertTabAfterSequentialField(editor, startCaretPosition);
            return startCaretPosition;
        }

        private static void InsertTabAfterSequentialField(IDocumentEditor editor, DocumentPosition position)
        {
            position.MoveToPrevious();
            // These two characters are exactly what MoveCaretBeforePointAndTab steps back over.
            // Changing this text would shift the bookmark's end.
            editor.Insert(".\t");
        }

        private static SequentialField CreateSequentialField()
        {
            // Every note field shares this SequenceID, so all notes form a single numbering run.
            return new SequentialField
            {
                SequenceID = "NoteNumber"
            };
        }

        private static DocumentPosition GetEndCaretPositionToInsert(IDocumentEditor editor)
        {
            var endCaretPosition = new DocumentPosition(editor.Document.CaretPosition);
            MoveCaretBeforePointAndTab(endCaretPosition);
            return endCaretPosition;
        }

        private static void MoveCaretBeforePointAndTab(DocumentPosition position)
        {
            // One step back over the tab and one over the ".", matching the text inserted by
            // InsertTabAfterSequentialField.
            position.MoveToPrevious();
            position.MoveToPrevious();
        }

        private static void SetEditorNoteStyleName(IDocumentEditor editor)
        {
            var styleDefinition = editor.Document.StyleRepository.GetValueOrNull("Note", true);
            // The style is set on the caret's paragraph model and also passed by name to the
            // editor's ChangeStyleName.
            editor.Document.CaretPosition.GetCurrentParagraphBox().AssociatedParagraph.Style = styleDefinition;
            editor.ChangeStyleName(styleDefinition.Name);
        }

        private static void RestoreCaretPosition(IDocumentEditor editor, DocumentPosition caretPosition)
        {
            editor.Document.CaretPosition.MoveToPosition(caretPosition);
        }
    }
}
