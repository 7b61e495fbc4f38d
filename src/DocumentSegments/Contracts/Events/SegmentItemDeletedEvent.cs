using System;
using System.Collections.Generic;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    /// <summary>
    /// Deleted ids are stored as passed, without a copy, so the caller must not change the
    /// collection afterwards.
    /// </summary>
    public class SegmentItemDeletedEvent : IDomainEvent
    {
        public SegmentItemDeletedEvent(Guid documentId, IReadOnlyCollection<Guid> deletedSegmentIds)
        {
            DocumentId = documentId;
            DeletedSegmentIds = deletedSegmentIds;
        }

        public Guid DocumentId { get; private set; }

        /// <summary>
        ///     Unique ids of the segment items that have been deleted.
        /// </summary>
        public IReadOnlyCollection<Guid> DeletedSegmentIds { get; private set; }
    }
}
