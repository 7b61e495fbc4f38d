/*
 * Domain event describing a replacement across documents, carrying source and target ids for both
 * the document and the segment.
 */
using System;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    public class SegmentReplacedEvent : IDomainEvent
    {
        /// <summary>
        /// Order is source document, target document, source segment, target segment, unlike
        /// SegmentCopiedEvent, where the source segment comes second; all are Guids, so mix-ups
        /// still compile.
        /// </summary>
        public SegmentReplacedEvent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId, Guid targetSegmentId)
        {
            SourceDocumentId = sourceDocumentId;
            TargetDocumentId = targetDocumentId;
            SourceSegmentId = sourceSegmentId;
            TargetSegmentId = targetSegmentId;
        }

        public Guid SourceDocumentId { get; }
        public Guid TargetDocumentId { get; }
        public Guid SourceSegmentId { get; }
        public Guid TargetSegmentId { get; }
    }
}
