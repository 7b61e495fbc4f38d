using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised before a document is closed, with the segment that is active at that moment.
    /// </summary>
    public sealed class DocumentClosingEvent : IDomainEvent
    {
        public DocumentClosingEvent(Guid documentId, Guid activeSegmentId)
        {
            DocumentId = documentId;
            ActiveSegmentId = activeSegmentId;
        }

        public Guid DocumentId { get; }

        public Guid ActiveSegmentId { get; }
    }
}
