/*
 * Domain event recording a copy between documents: the source document and segment, and the
 * document that received it.
 */
using System;

using Common.Events;

namespace DocumentSegments.Contracts.Events
{
    public class SegmentCopiedEvent : IDomainEvent
    {
        /// <summary>
        /// Argument order is source document, source segment, target document; all are Guids, so a
        /// swapped call still compiles.
        /// </summary>
        public SegmentCopiedEvent(Guid sourceDocumentId, Guid sourceSegmentId, Guid targetDocumentId)
        {
            SourceDocumentId = sourceDocumentId;
            SourceSegmentId = sourceSegmentId;
            TargetDocumentId = targetDocumentId;
        }

        public Guid SourceDocumentId { get; }
        public Guid SourceSegmentId { get; }
        public Guid TargetDocumentId { get; }
    }
}
