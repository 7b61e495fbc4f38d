/*
 * A query handler contract that answers a GetRootQuery with the hierarchy's
 * IRaSegmentHierarchyRoot.
 */
using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal interface IGetRootQueryHandler : IQueryHandler<GetRootQuery, IRaSegmentHierarchyRoot>
    {
    }
}
