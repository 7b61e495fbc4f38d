/*
 * Refreshes the display values of tagged content in the assembled document. It covers every tag
 * anchor of the source document and targets the source document's current segment.
 */
using Data;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts.Tagging;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal sealed class TagsUpdatePostprocessor : DocumentAssemblyPostprocessorBase, ITagsUpdatePostprocessor
    {
        private readonly ITagsUpdateService _tagsUpdateService;

        public TagsUpdatePostprocessor(ITagsUpdateService tagsUpdateService)
        {
            Ensure.That(tagsUpdateService, nameof(tagsUpdateService)).IsNotNull();
            _tagsUpdateService = tagsUpdateService;
        }

        protected override void ProcessImpl(Document content, IRatDocument sourceDocument)
        {
            // All anchor ids are passed, not just those in this content, and the segment id comes
            // from the source document's current segment.
            _tagsUpdateService.UpdateDisplayValues(sourceDocument, content, sourceDocument.CurrentSegment.SegmentId, sourceDocument.TagAnchors.GetAllAnchorIds());
        }
    }
}
