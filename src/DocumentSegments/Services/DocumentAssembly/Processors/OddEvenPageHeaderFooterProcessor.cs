/*
 * Sets the assembled document's odd/even page header and footer flag from the permitted segments.
 * The flag is turned on when any segment both has a header or footer of its own and has the flag
 * set in its content document. Otherwise, including when there are no segments, the flag is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using JetBrains.Annotations;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    [UsedImplicitly]
    internal sealed class OddEvenPageHeaderFooterProcessor : DocumentAssemblyProcessorBase, IOddEvenPageHeaderFooterProcessor
    {
        protected override void ProcessImpl(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument)
        {
            assemblingDocument.DifferentOddAndEvenPages = permittedSegments.Any(s => HasDifferentEvenAndOddHeaderOrFooter(s, segmentsContainer));
        }

        private bool HasDifferentEvenAndOddHeaderOrFooter(IRaSegment segment, IDocumentSegmentsContainer segmentsContainer)
        {
            // Because of the short-circuit, the segment's content is only looked up when the
            // segment owns a header or footer.
            return IsNotLinkedToPreviouHeaderOrFooter(segment) && HasDifferentEvenAndOddHeaderOrFooterContent(segment.Id, segmentsContainer);
        }

        private static bool IsNotLinkedToPreviouHeaderOrFooter(IRaSegment segment)
        {
            // A segment owns a header or footer if at least one of the two is not linked to the
            // previous section's.
            return !segment.LinkToPreviousSectionHeader || !segment.LinkToPreviousSectionFooter;
        }

        private bool HasDifferentEvenAndOddHeaderOrFooterContent(Guid segmentId, IDocumentSegmentsContainer segmentsContainer)
        {
            return GetSegmentContent(segmentId, segmentsContainer).DifferentOddAndEvenPages;
        }
    }
}
