/*
 * Returns the root node of a document's segment hierarchy by loading the document from the
 * repository and following DocumentSegments.SegmentHierarchy.Root.
 */
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class GetRootQueryHandler : IGetRootQueryHandler
    {
        private readonly IRatDocumentsRepository _documentsRepository;

        public GetRootQueryHandler(IRatDocumentsRepository documentsRepository)
        {
            Ensure.That(documentsRepository, "documentsRepository").IsNotNull();

            _documentsRepository = documentsRepository;
        }

        public IRaSegmentHierarchyRoot Execute(GetRootQuery query)
        {
            Ensure.That(query, "query").IsNotNull();

            // This chain has no null checks of its own. FindSegmentHierarchyItemQueryHandler
            // throws when the returned root is null.
            return _documentsRepository.Find(query.DocumentId).DocumentSegments.SegmentHierarchy.Root;
        }
    }
}
