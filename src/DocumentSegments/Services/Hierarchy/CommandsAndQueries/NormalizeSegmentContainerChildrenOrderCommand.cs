/*
 * Command for renumbering the children of one container. The move and remove handlers issue it
 * after taking a child out of a container.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal class NormalizeSegmentContainerChildrenOrderCommand : DocumentCommandBase
    {
        public NormalizeSegmentContainerChildrenOrderCommand(Guid documentId, Guid segmentItemContainerId)
            : base(documentId)
        {
            SegmentItemContainerId = segmentItemContainerId;
        }

        public Guid SegmentItemContainerId { get; }
    }
}
