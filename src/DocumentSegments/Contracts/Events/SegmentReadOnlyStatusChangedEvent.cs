/*
 * Domain event pairing a document id with a segment id, both getter-only; the read-only status
 * value itself is not part of the payload.
 */
using System;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    public class SegmentReadOnlyStatusChangedEvent : IDomainEvent
    {
        public SegmentReadOnlyStatusChangedEvent(Guid documentId, Guid segmentId)
        {
            DocumentId = documentId;
            SegmentId = segmentId;
        }

        public Guid DocumentId { get; }
        public Guid SegmentId { get; }
    }
}
