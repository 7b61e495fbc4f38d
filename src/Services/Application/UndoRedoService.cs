/*
 * Hands out undo/redo tokens for the current document editor; each call builds a new UndoRedoToken
 * tied to the editor service and the given group display text, and the service keeps no other
 * state.
 */
using EnsureThat;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;

namespace Services.Application
{
    public sealed class UndoRedoService : IUndoRedoService
    {
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;

        public UndoRedoService(ICurrentDocumentEditorService currentDocumentEditorService)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();

            _currentDocumentEditorService = currentDocumentEditorService;
        }

        public UndoRedoToken GetUndoRedoToken(string undoRedoGroupDisplayText)
        {
            return new UndoRedoToken(_currentDocumentEditorService, undoRedoGroupDisplayText);
        }
    }
}
