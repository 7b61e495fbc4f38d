using System;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised after another segment of the current document became the current one; OldSegmentId
    /// is null when there was no current segment before.
    /// </summary>
    public sealed class CurrentDocumentSegmentChangedEvent : IDomainEvent
    {
        public CurrentDocumentSegmentChangedEvent(Guid newSegmentId, Guid? oldSegmentId = null)
        {
            NewSegmentId = newSegmentId;
            OldSegmentId = oldSegmentId;
        }

        public Guid NewSegmentId { get; }

        public Guid? OldSegmentId { get; }
    }
}
