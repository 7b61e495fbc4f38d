using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Contracts.CommandsAndQueries;

namespace DocumentSegments.Services
{
    /// <summary>
    /// Gives the part of a document's segment hierarchy that a reader may see.
    /// </summary>
    internal interface IRaPermittedSegmentHierarchyService : IQueryHandler<GetPermittedSegmentHierarchyQuery, IRaSegmentHierarchyRoot>
    {
    }
}
