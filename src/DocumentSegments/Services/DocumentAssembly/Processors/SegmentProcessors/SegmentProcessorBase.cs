/*
 * Template base for segment processors: the public Process rejects null arguments and then calls
 * the subclass's ProcessImpl.
 */
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    internal abstract class SegmentProcessorBase : IDocumentAssemblySegmentProcessor
    {
        protected abstract void ProcessImpl(Document document, Section segmentContent, IRaSegment segment);

        public void Process(Document document, Section segmentContent, IRaSegment segment)
        {
            // Validation runs before ProcessImpl, so subclasses can read segment properties and
            // section members without their own null checks.
            ValidateArgs(document, segmentContent, segment);

            ProcessImpl(document, segmentContent, segment);
        }

        private static void ValidateArgs(Document document, Section segmentContent, IRaSegment segment)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(segmentContent, nameof(segmentContent)).IsNotNull();
            Ensure.That(segment, nameof(segment)).IsNotNull();
        }
    }
}
