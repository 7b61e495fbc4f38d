using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised when a segment's content was put into the editor directly, not through a segment change.
    /// </summary>
    public sealed class CurrentDocumentSegmentContentDirectlyLoadedEvent : IDomainEvent
    {
        public CurrentDocumentSegmentContentDirectlyLoadedEvent(Guid segmentId)
        {
            SegmentId = segmentId;
        }

        public Guid SegmentId { get; }
    }
}
