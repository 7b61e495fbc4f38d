/*
 * Immutable command for copying a segment item between documents. The target document id becomes
 * the base DocumentId, and the source document and item ids are kept separately.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class CopySegmentItemCommand : DocumentCommandBase
    {
        public CopySegmentItemCommand(Guid sourceDocumentId, Guid sourceSegmentItemId, Guid targetDocumentId) : base(targetDocumentId)
        {
            SourceDocumentId = sourceDocumentId;
            SourceSegmentItemId = sourceSegmentItemId;
        }

        public Guid SourceDocumentId { get; }

        public Guid SourceSegmentItemId { get; }
    }
}
