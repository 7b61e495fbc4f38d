/*
 * Processes one segment's section content within the document being assembled, given the segment
 * itself.
 */
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    internal interface IDocumentAssemblySegmentProcessor
    {
        void Process(Document document, Section segmentContent, IRaSegment segment);
    }
}
