/*
 * Domain event carrying one segment id and no document id, set in the constructor and read-only
 * afterwards.
 */
using System;

using Common.Events;

using Data.DocumentSegments;

namespace DocumentSegments.Contracts.Events
{
    public sealed class SegmentImportedEvent : IDomainEvent
    {
        public SegmentImportedEvent(Guid segmentId)
        {
            SegmentId = segmentId;
        }

        public Guid SegmentId { get; }
    }
}
