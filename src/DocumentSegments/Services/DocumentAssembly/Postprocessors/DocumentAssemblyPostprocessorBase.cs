/*
 * Runs each postprocessor as a template method: Process rejects null content or source document,
 * then calls Initialize, ProcessImpl and Finalize in that order. By default Initialize wraps the
 * content in a new RaSegmentContent with a fresh Guid. ProcessImpl edits that wrapper's
 * NewContent, and Finalize receives the same wrapper.
 */
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal abstract class DocumentAssemblyPostprocessorBase : IDocumentAssemblyPostprocessor
    {
        public void Process(Document content, IRatDocument sourceDocument)
        {
            ValidateArgs(content, sourceDocument);
            var contentData = Initialize(content, sourceDocument);
            // Subclasses that override Initialize decide which document ProcessImpl actually
            // edits.
            ProcessImpl(contentData.NewContent, sourceDocument);
            Finalize(contentData, sourceDocument);
        }

        private static void ValidateArgs(Document content, IRatDocument sourceDocument)
        {
            Ensure.That(content, nameof(content)).IsNotNull();
            Ensure.That(sourceDocument, nameof(sourceDocument)).IsNotNull();
        }

        protected virtual IRaSegmentContent Initialize(Document content, IRatDocument sourceDocument)
        {
            return CreateRaSegmentContent(content);
        }

        protected abstract void ProcessImpl(Document content, IRatDocument sourceDocument);

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void Finalize(IRaSegmentContent segmentContent, IRatDocument sourceDocument)
        {
        }

        private static IRaSegmentContent CreateRaSegmentContent(Document content)
        {
            // A new Guid is generated on every call, so each Process run gets a distinct id.
            return new RaSegmentContent(System.Guid.NewGuid(), content);
        }
    }
}
