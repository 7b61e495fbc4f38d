/*
 * When the current document is about to be replaced, removes the outgoing document from the
 * documents repository. CanHandle lets the event through only when there was an old document, so a
 * change with no previous document removes nothing.
 */
using EnsureThat;
using Common.Events;
using Data;
using Data.Events;
using Data.Interfaces;

namespace Services.Handlers
{
    internal sealed class OldCurrentDocumentHandler : IHandlesWithFilter<CurrentDocumentChangingEvent>
    {
        private readonly IRatDocumentsRepository _documentsRepository;

        public OldCurrentDocumentHandler(IRatDocumentsRepository documentsRepository)
        {
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();

            _documentsRepository = documentsRepository;
        }

        public void Handle(CurrentDocumentChangingEvent @event)
        {
            _documentsRepository.Remove(@event.OldDocument);
        }

        public bool CanHandle(CurrentDocumentChangingEvent @event)
        {
            return @event.OldDocument != null;
        }
    }
}
