/*
 * Reports a segment's ShouldAllowSegmentContentToBeEditedInReports flag after finding the segment
 * by document and id through the find handler.
 */
using System;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class IsSegmentContentAllowedToBeEditedInReportsQueryHandler : IIsSegmentContentAllowedToBeEditedInReportsQueryHandler
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;

        public IsSegmentContentAllowedToBeEditedInReportsQueryHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, "findSegmentHierarchyItemQueryHandler").IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
        }

        public bool Execute(IsSegmentContentAllowedToBeEditedInReportQuery query)
        {
            Ensure.That(query, "query").IsNotNull();

            // The cast uses as, so an unknown id and a hierarchy item that isn't an IRaSegment
            // both become null. Both cases throw below instead of returning false.
            var segment = _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(query.DocumentId, query.SegmentId)) as Data.DocumentSegments.IRaSegment;

            if (segment == null)
            {
                throw new InvalidOperationException("Segment not found: " + query.SegmentId);
            }

            return segment.ShouldAllowSegmentContentToBeEditedInReports;
        }
    }
}
