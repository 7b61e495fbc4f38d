using Common.DevExpressExtensions;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    /// <summary>
    /// Sets whether a segment's headers link to the previous section, following the segment's own
    /// setting.
    /// </summary>
    internal sealed class HeaderProcessor : SegmentProcessorBase, IHeaderProcessor
    {
        protected override void ProcessImpl(Document document, Section segmentContent, IRaSegment segment)
        {
            // First section should have no header and no footer so that no unncessary
            // headers or footers end up in the resulting document
            if (segment.IsFirstSegment)
            {
                // Unlinking here keeps the first section from inheriting any header from content
                // placed before it.
                segmentContent.UnlinkHeadersFromPrevious();
                return;
            }

            if (segment.LinkToPreviousSectionHeader)
            {
                segmentContent.LinkHeadersToPrevious();
                return;
            }

            // Any segment that is neither first nor set to link keeps its own header.
            segmentContent.UnlinkHeadersFromPrevious();
        }
    }
}
