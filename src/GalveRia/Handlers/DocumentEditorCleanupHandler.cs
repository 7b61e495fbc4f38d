using EnsureThat;
using Common.Events;
using DocumentManagement.Contracts.Events;

namespace GalveRia.Handlers
{
    /// <summary>
    /// Handles cleanup relating to the document editor.
    /// </summary>
    internal sealed class DocumentEditorCleanupHandler : IHandles<DocumentEditorHeaderFooterEditModeExitRequestedEvent>
    {
        // Data Members.
        private readonly ApplicationMenuViewModel _avm;

        // Construction.
        public DocumentEditorCleanupHandler(ApplicationMenuViewModel avm)
        {
            // A null view model is rejected here, so Handle can rely on it.
            Ensure.That(avm, nameof(avm)).IsNotNull();

            _avm = avm;
        }

        // IHandles<DocumentEditorHeaderFooterEditModeExitRequestedEvent> implementation.
        public void Handle(DocumentEditorHeaderFooterEditModeExitRequestedEvent @event)
        {
            // Runs only when an editor exists and is in header/footer edit mode. A null editor
            // counts as not in that mode.
            if (_avm.Editor?.IsInHeaderFooterEditMode ?? false)
            {
                // Ensure header/footer edit mode is exited.
                _avm.Editor.Commands.ExitHeaderFooterEditModeCommand.Execute(null);
            }
        }
    }
}
