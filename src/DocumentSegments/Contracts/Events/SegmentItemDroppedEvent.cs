/*
 * Domain event naming one segment item; its setter is private, so only the constructor assigns the
 * id.
 */
using System;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    public class SegmentItemDroppedEvent : IDomainEvent
    {
        public SegmentItemDroppedEvent(Guid segmentItemId)
        {
            SegmentItemId = segmentItemId;
        }

        public Guid SegmentItemId { get; private set; }
    }
}
