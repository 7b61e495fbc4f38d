/*
 * Domain event carrying a document id and a segment id, both fixed at construction; the
 * constructor takes the document id first.
 */
using System;

using Common.Events;

using Data.DocumentSegments;

namespace DocumentSegments.Contracts.Events
{
    public sealed class SegmentCreatedEvent : IDomainEvent
    {
        public SegmentCreatedEvent(Guid documentId, Guid segmentId)
        {
            SegmentId = segmentId;
            DocumentId = documentId;
        }

        public Guid SegmentId { get; }
        public Guid DocumentId { get; }
    }
}
