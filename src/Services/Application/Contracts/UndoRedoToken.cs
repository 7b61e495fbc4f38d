/*
 * Groups document edits into one undo step: the constructor opens an undo group on the current
 * editor, and Dispose closes it with the display text.
 */
using System;

using Services.Contracts.CurrentDocument;

using EnsureThat;


namespace Services.Application.Contracts
{
    public class UndoRedoToken : IDisposable
    {
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;

        private readonly string _undoRedoGroupDisplayText;

        private bool _isDisposed;


        public UndoRedoToken(ICurrentDocumentEditorService currentDocumentEditorService, string undoRedoGroupDisplayText)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(undoRedoGroupDisplayText, nameof(undoRedoGroupDisplayText)).IsNotNullOrWhiteSpace();


            _currentDocumentEditorService = currentDocumentEditorService;

            _undoRedoGroupDisplayText = undoRedoGroupDisplayText;

            // The editor is read from the service here and again in Dispose, so each call goes to
            // whichever editor is current at that moment.
            _currentDocumentEditorService.CurrentDocumentEditor.BeginUndoGroup();
        }

        public void Dispose()
        {
            // The flag makes a second Dispose do nothing, so the group ends only once.
            if (_isDisposed)
                return;


            _currentDocumentEditorService.CurrentDocumentEditor.EndUndoGroup(_undoRedoGroupDisplayText);

            _isDisposed = true;
        }
    }
}
