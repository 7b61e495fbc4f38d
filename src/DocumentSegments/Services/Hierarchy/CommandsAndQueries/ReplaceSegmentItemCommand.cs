/*
 * Immutable command for replacing an item in the target document with one from the source
 * document. The target document id goes to the base class. The constructor takes the two document
 * ids before the two item ids, an order that differs from CopySegmentItemCommand.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class ReplaceSegmentItemCommand : DocumentCommandBase
    {
        public ReplaceSegmentItemCommand(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentItemId, Guid targetSegmentItemId) : base(targetDocumentId)
        {
            SourceDocumentId = sourceDocumentId;
            SourceSegmentItemId = sourceSegmentItemId;
            TargetSegmentItemId = targetSegmentItemId;
        }

        public Guid SourceDocumentId { get; }

        public Guid SourceSegmentItemId { get; }

        public Guid TargetSegmentItemId { get; }
    }
}
