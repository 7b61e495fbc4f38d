/*
 * Cleanup step that raises a request for the document editor to exit header/footer edit mode
 * before the document goes away.
 */
#region

using Common.Events;
using DocumentManagement.Contracts.Events;

#endregion

namespace DocumentManagement.CloseFile.Services
{

    internal sealed class DocumentEditorCleanupHandler :
        IDocumentCleanupHandler
    {
        public void Cleanup() => DomainEvents.Raise(
            new DocumentEditorHeaderFooterEditModeExitRequestedEvent());
    }

}
