using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Asks for the time stamps of every versionable item of a document to be cleared.
    /// </summary>
    public sealed class ClearAllTimeStampsRequestedEvent : IDomainEvent
    {
        public ClearAllTimeStampsRequestedEvent(Guid documentId)
        {
            DocumentId = documentId;
        }

        public Guid DocumentId { get; }
    }
}
