/*
 * Domain event holding one segment id, assigned in the constructor and exposed through a
 * getter-only property.
 */
using System;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    public class ContentSuppressionMarkerChangedEvent : IDomainEvent
    {
        public ContentSuppressionMarkerChangedEvent(Guid segmentId) => SegmentId = segmentId;

        public Guid SegmentId { get; }
    }
}
