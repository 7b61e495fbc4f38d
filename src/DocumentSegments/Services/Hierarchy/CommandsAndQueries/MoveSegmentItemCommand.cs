/*
 * Immutable command for moving a segment item under a new parent at a given position.
 * MoveSegmentItemCommandHandler reads the item id, the new parent id and the new order, and the
 * name travels along with them.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class MoveSegmentItemCommand : DocumentCommandBase
    {
        public MoveSegmentItemCommand(
            Guid documentId,
            Guid segmentItemId,
            Guid newParentId,
            int newOrder,
            string name)
            : base(documentId)
        {
            SegmentItemId = segmentItemId;
            NewParentId = newParentId;
            NewOrder = newOrder;
            Name = name;
        }

        public Guid SegmentItemId { get; }

        public Guid NewParentId { get; }

        public int NewOrder { get; }

        public string Name { get; }
    }
}
