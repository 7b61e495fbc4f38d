/*
 * Domain event carrying a segment item's Guid; Guid.Empty is not rejected.
 */
using System;

using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class TagSegmentItemRequestedEvent : IDomainEvent
    {
        public TagSegmentItemRequestedEvent(Guid segmentItemId)
        {
            this.SegmentItemId = segmentItemId;
        }

        public Guid SegmentItemId { get; }
    }
}
