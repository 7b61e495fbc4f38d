/*
 * Domain event listing segment item ids; the params constructor accepts any number of ids,
 * including none, and exposes them as an IReadOnlyCollection through ToReadOnly.
 */
using System;
using System.Collections.Generic;

using Common.Events;
using Common.Extensions;

namespace DocumentSegments.Contracts.Events
{
    public sealed class RefreshSegmentItemTaggedStateRequestedEvent : IDomainEvent
    {
        public RefreshSegmentItemTaggedStateRequestedEvent(params Guid[] segmentItemIds) =>
            SegmentItemIds = segmentItemIds.ToReadOnly();

        public IReadOnlyCollection<Guid> SegmentItemIds { get; }
    }
}
