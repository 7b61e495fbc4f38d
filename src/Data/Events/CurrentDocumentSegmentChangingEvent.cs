using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised before another segment of the current document becomes the current one.
    /// </summary>
    public sealed class CurrentDocumentSegmentChangingEvent : IDomainEvent
    {
        public CurrentDocumentSegmentChangingEvent(Guid newSegmentId, Guid? oldSegmentId = null)
        {
            NewSegmentId = newSegmentId;
            OldSegmentId = oldSegmentId;
        }

        public Guid NewSegmentId { get; }

        public Guid? OldSegmentId { get; }
    }
}
