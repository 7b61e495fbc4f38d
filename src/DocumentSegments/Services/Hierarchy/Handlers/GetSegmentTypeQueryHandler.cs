/*
 * Reads the SegmentType of one segment, located by document and segment id through the GetSegment
 * lookup of SegmentItemHandlerBase.
 */
using Data.DocumentSegments;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class GetSegmentTypeQueryHandler : SegmentItemHandlerBase, IGetSegmentTypeQueryHandler
    {
        public GetSegmentTypeQueryHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler) : base(findSegmentHierarchyItemQueryHandler)
        {
        }

        public SegmentType Execute(GetSegmentTypeQuery query)
        {
            Ensure.That(query, "query").IsNotNull();

            // This handler adds no handling of its own, so callers get whatever GetSegment does
            // for an unknown id.
            return GetSegment(query.DocumentId, query.SegmentId).SegmentType;
        }
    }
}
