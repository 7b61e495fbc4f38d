/*
 * Gives derived handlers lookups of segment hierarchy items by document id and item id.
 * GetSegmentItem throws when the query returns nothing or something that is not an IRaSegmentItem.
 * GetSegment builds on it and also requires the item to be an IRaSegment.
 */
using System;
using Data.DocumentSegments;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal abstract class SegmentItemHandlerBase
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;

        protected SegmentItemHandlerBase(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, "findSegmentHierarchyItemQueryHandler").IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
        }

        protected IRaSegment GetSegment(Guid documentId, Guid segmentId)
        {
            var segmentItem = GetSegmentItem(documentId, segmentId);
            if (!(segmentItem is IRaSegment segment))
            {
                // segmentItem is never null here, because GetSegmentItem has already thrown for a
                // missing item, so the message can safely report the runtime type name.
                throw new InvalidOperationException($"Segment has invalid type: '{segmentItem.GetType().Name}'");
            }

            return segment;
        }

        protected IRaSegmentItem GetSegmentItem(Guid documentId, Guid segmentItemId)
        {
            // The pattern match fails for both a null result and a result of another type, so both
            // cases raise the same not-found error.
            if (!(_findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(documentId, segmentItemId)) is IRaSegmentItem segmentItem))
            {
                throw new InvalidOperationException($"Segment item not found: '{segmentItemId}'");
            }

            return segmentItem;
        }
    }
}
