/*
 * Sets how a section's page numbering relates to the section before it. The first segment is left
 * untouched. Any later segment either continues the count or restarts at its own StartAt value.
 */
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    internal sealed class PageNumbersProcessor : SegmentProcessorBase, IPageNumbersProcessor
    {
        protected override void ProcessImpl(Document document, Section segmentContent, IRaSegment segment)
        {
            if (segment.IsFirstSegment)
            {
                return;
            }

            if (segment.PageNumberSettings.ContinueFromPreviousSection)
            {
                segmentContent.PageNumbering.ContinueNumbering = true;
                return;
            }

            segmentContent.PageNumbering.ContinueNumbering = false;
            // For example, StartAt 5 turns continuation off and numbers this section's first page
            // 5.
            segmentContent.PageNumbering.FirstPageNumber = segment.PageNumberSettings.StartAt;
        }
    }
}
