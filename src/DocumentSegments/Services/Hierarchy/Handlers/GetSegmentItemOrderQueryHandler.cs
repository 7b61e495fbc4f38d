/*
 * Answers a query for an item's position among its siblings: the base class resolves the item from
 * the query's document and segment Ids, and its Order value is returned unchanged.
 */
using DocumentSegments.Contracts.CommandsAndQueries;
using Common.ServiceInfrastructure;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
	internal sealed class GetSegmentItemOrderQueryHandler : SegmentItemHandlerBase, IGetSegmentItemOrderQueryHandler
	{
		public GetSegmentItemOrderQueryHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler) : base(findSegmentHierarchyItemQueryHandler)
		{
		}

		public int Execute(GetSegmentItemOrderQuery query)
		{
			Ensure.That(query, nameof(query)).IsNotNull();

			var segmentItem =GetSegmentItem(query.DocumentId, query.SegmentId);

			return segmentItem.Order;
		}
	}
}
