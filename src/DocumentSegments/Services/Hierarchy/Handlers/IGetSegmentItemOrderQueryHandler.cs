/*
 * A query handler contract that answers a GetSegmentItemOrderQuery with an int order.
 */
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.CommandsAndQueries;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal interface IGetSegmentItemOrderQueryHandler : IQueryHandler<GetSegmentItemOrderQuery, int>
    {
    }
}
