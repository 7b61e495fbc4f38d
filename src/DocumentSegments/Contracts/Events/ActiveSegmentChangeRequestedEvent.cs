/*
 * Domain event carrying a single segment item id, set once by the constructor and read-only
 * afterwards.
 */
using System;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    public class ActiveSegmentChangeRequestedEvent : IDomainEvent
    {
        public ActiveSegmentChangeRequestedEvent(Guid segmentItemId) =>
            SegmentItemId = segmentItemId;

        public Guid SegmentItemId { get; }
    }
}
