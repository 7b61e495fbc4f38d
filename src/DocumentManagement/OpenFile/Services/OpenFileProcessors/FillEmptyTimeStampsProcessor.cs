/*
 * Part of opening a file: unless the document is flagged IsDPMDocument, asks the segment hierarchy
 * service to fill its empty segment timestamps.
 */
using Data;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{
    /// <summary>
    /// Fills missing segment timestamps for free format documents only.
    /// </summary>
    internal sealed class FillEmptyTimeStampsProcessor : OpenFileProcessorBase
    {
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;

        public FillEmptyTimeStampsProcessor(IRaSegmentHierarchyService segmentHierarchyService)
        {
            // A null service fails here at construction, not later in ProcessImpl.
            Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();

            _segmentHierarchyService = segmentHierarchyService;
        }

        protected override void ProcessImpl(IRatDocument document, string filePath)
        {
            // DPM documents leave here without sending any command.
            if (document.IsDPMDocument) return;

            // The command carries only the document id.
            _segmentHierarchyService.Execute(new FillSegmentEmptyTimeStampsCommand(document.Id));
        }
    }
}
