/*
 * Command for deleting an item. RemoveSegmentItemCommandHandler deletes it together with its
 * descendants' content and raises a deletion event.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class RemoveSegmentItemCommand : DocumentCommandBase
    {
        public RemoveSegmentItemCommand(Guid documentId, Guid segmentItemId)
            : base(documentId)
        {
            SegmentItemId = segmentItemId;
        }

        public Guid SegmentItemId { get; }
    }
}
