/*
 * Query locating any hierarchy item by id within a document. The handlers shown cast its result
 * with as and treat a null result as not found.
 */
using System;
using Common;
using Data;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal sealed class FindSegmentHierarchyItemQuery : DocumentQueryBase
    {
        public FindSegmentHierarchyItemQuery(Guid documentId, Guid segmentHierarchyItemId)
            : base(documentId)
        {
            SegmentHierarchyItemId = segmentHierarchyItemId;
        }

        public Guid SegmentHierarchyItemId { get; }
    }
}
