/*
 * Immutable command that sets an item's position among its siblings. MoveSegmentItemCommandHandler
 * issues it after attaching an item to its new parent.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class ChangeSegmentItemOrderCommand : DocumentCommandBase
    {
        public ChangeSegmentItemOrderCommand(Guid documentId, Guid segmentItemId, int newOrder)
            : base(documentId)
        {
            SegmentItemId = segmentItemId;
            NewOrder = newOrder;
        }

        public Guid SegmentItemId { get; }

        public int NewOrder { get; }
    }
}
