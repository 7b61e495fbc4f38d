/*
 * Template-method base for the document assembly processors: Process checks that all three
 * arguments are non-null and only then calls the subclass's ProcessImpl, so subclasses do not
 * repeat the null checks. GetSegmentContent lets subclasses fetch a segment's content document by
 * id from the container.
 */
using System;
using System.Collections.Generic;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using JetBrains.Annotations;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal abstract class DocumentAssemblyProcessorBase : IDocumentAssemblyProcessor
    {
        [UsedImplicitly]
        protected DocumentAssemblyProcessorBase()
        {
        }

        /// <summary>
        /// Validation comes before ProcessImpl, so a null argument raises the EnsureThat exception
        /// before any subclass touches the assembling document.
        /// </summary>
        public void Process(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument)
        {
            ValidateArgs(segmentsContainer, permittedSegments, assemblingDocument);
            ProcessImpl(segmentsContainer, permittedSegments, assemblingDocument);
        }

        protected Document GetSegmentContent(Guid segmentId, IDocumentSegmentsContainer segmentsContainer)
        {
            // Returns the NewContent document of the container entry whose id matches, which is
            // what subclasses read and insert.
            return segmentsContainer.DocumentSegments.Find(segmentId).NewContent;
        }

        private static void ValidateArgs(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument)
        {
            Ensure.That(segmentsContainer, nameof(segmentsContainer)).IsNotNull();
            Ensure.That(permittedSegments, nameof(permittedSegments)).IsNotNull();
            Ensure.That(assemblingDocument, nameof(assemblingDocument)).IsNotNull();
        }

        protected abstract void ProcessImpl(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument);
    }
}
