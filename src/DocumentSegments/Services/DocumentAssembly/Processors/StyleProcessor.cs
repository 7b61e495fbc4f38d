/*
 * Copies styles into the assembling document from the content of the first permitted segment. It
 * builds a style sheet from that content and synchronizes it into the target.
 */
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using DocumentSegments.Contracts;
using Services.Contracts;
using SuccincT.Functional;
using System.Collections.Generic;
using System.Linq;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal sealed class StyleProcessor : DocumentAssemblyProcessorBase, IStyleProcessor
    {
        protected override void ProcessImpl(
            IDocumentSegmentsContainer segmentsContainer,
            IReadOnlyCollection<IRaSegment> permittedSegments,
            Document assemblingDocument)
        {
            // Only the first permitted segment supplies styles; an empty collection makes First
            // throw InvalidOperationException.
            var content = GetSegmentContent(permittedSegments.First().Id, segmentsContainer);
            var style = new Data.StyleSheet(content);
            style.Synchronize(assemblingDocument, false);
        }
    }
}
