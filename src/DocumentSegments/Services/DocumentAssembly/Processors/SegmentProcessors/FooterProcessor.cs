using Common.DevExpressExtensions;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Sets whether a segment's footers link to the previous section, following the segment's own
    /// setting.
    /// </summary>
    internal sealed class FooterProcessor : SegmentProcessorBase, IFooterProcessor
    {
        protected override void ProcessImpl(Document document, Section segmentContent, IRaSegment segment)
        {
            // First section should have no header and no footer so that no unncessary
            // headers or footers end up in the resulting document
            if (segment.IsFirstSegment)
            {
                // Unlinking here keeps the first section from inheriting any footer from content
                // placed before it.
                segmentContent.UnlinkFootersFromPrevious();
                return;
            }

            if (segment.LinkToPreviousSectionFooter)
            {
                segmentContent.LinkFootersToPrevious();
                return;
            }

            // Any segment that is neither first nor set to link keeps its own footer.
            segmentContent.UnlinkFootersFromPrevious();
        }
    }
}
