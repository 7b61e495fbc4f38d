/*
 * Domain event pairing a document id with a segment id, carrying no type value.
 */
using System;

using Common.Events;

using Data.DocumentSegments;

namespace DocumentSegments.Contracts.Events
{
    public class SegmentTypeChangedEvent : IDomainEvent
    {
        public SegmentTypeChangedEvent(Guid documentId, Guid segmentId)
        {
            DocumentId = documentId;
            SegmentId = segmentId;
        }

        /// <summary>
        /// The public setter lets DocumentId change after construction, while SegmentId stays
        /// fixed.
        /// </summary>
        public Guid DocumentId { get; set; }
        public Guid SegmentId { get; }
    }
}
