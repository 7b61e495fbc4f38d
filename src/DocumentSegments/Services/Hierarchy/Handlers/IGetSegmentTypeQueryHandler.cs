/*
 * A query handler contract that answers a GetSegmentTypeQuery with a SegmentType value.
 */
using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Contracts.CommandsAndQueries;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal interface IGetSegmentTypeQueryHandler : IQueryHandler<GetSegmentTypeQuery, SegmentType>
    {
    }
}
