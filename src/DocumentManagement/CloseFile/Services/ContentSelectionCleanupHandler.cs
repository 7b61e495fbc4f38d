/*
 * Cleanup step that only raises ContentSelectionCleanupRequestedEvent and leaves the actual reset
 * to subscribers of that event.
 */
#region

using Common.Events;
using DocumentManagement.Contracts.Events;

#endregion

namespace DocumentManagement.CloseFile.Services
{

    internal sealed class ContentSelectionCleanupHandler :
        IDocumentCleanupHandler
    {
        public void Cleanup() =>
            DomainEvents.Raise(new ContentSelectionCleanupRequestedEvent());
    }

}
