/*
 * Builds one rich-text Document from a document's segments. A fresh document server is made, and
 * each assembly processor writes into that server's Document in the order the processor factory
 * yields them. Each postprocessor is then run over the finished Document together with the source
 * document. Only the server's Document is handed back; processors and postprocessors share it as
 * their single target, so postprocessors see everything the processors wrote.
 */
namespace DocumentSegments.Services
{
    using Data.Interfaces;
    using DocumentAssembly.Postprocessors;
    using DocumentAssembly.Processors;
    using DocumentSegments.Contracts;
    using EnsureThat;
    using System.Collections.Generic;
    using Data;
    using Data.DocumentSegments;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;

    internal sealed class DocumentContentAssemblyService : IDocumentContentAssemblyService
    {
        private readonly IDocumentFactory _documentFactory;
        private readonly IDocumentAssemblyPostprocessorFactory _postprocessorFactory;
        private readonly IDocumentAssemblyProcessorFactory _processorFactory;

        public DocumentContentAssemblyService(IDocumentFactory documentFactory,
                                              IDocumentAssemblyPostprocessorFactory postprocessorFactory,
                                              IDocumentAssemblyProcessorFactory processorFactory)
        {
            Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();
            Ensure.That(postprocessorFactory, nameof(postprocessorFactory)).IsNotNull();
            Ensure.That(processorFactory, nameof(processorFactory)).IsNotNull();

            _documentFactory = documentFactory;
            _postprocessorFactory = postprocessorFactory;
            _processorFactory = processorFactory;
        }

        /// <summary>
        /// Both arguments must be non-null; an empty permittedSegments collection is accepted and
        /// is passed on to each processor as it is.
        /// </summary>
        public Document AssembleSegments(IRatDocument document, IReadOnlyCollection<IRaSegment> permittedSegments)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(permittedSegments, nameof(permittedSegments)).IsNotNull();

            var documentContent = ProcessDocument(document, permittedSegments);

            // Postprocessing runs only after every processor has finished, so it works on the
            // fully assembled content.
            PostprocessDocument(documentContent, document);

            return documentContent;
        }

        private Document ProcessDocument(IDocumentSegmentsContainer document, IReadOnlyCollection<IRaSegment> permittedSegments)
        {
            var documentServer = _documentFactory.CreateDocumentServer();
            // Undo is turned off on the new server, so edits made by the processors are not kept
            // as undo history.
            documentServer.Options.DocumentCapabilities.Undo = DocumentCapability.Disabled;
            // Document variable fields in the assembled content are calculated by the shared
            // EditorHandlers handler, which is attached before any processor writes.
            documentServer.CalculateDocumentVariable += EditorHandlers.EditorOnCalculateDocumentVariable;

            foreach (var processor in _processorFactory.GetDocumentAssemblyProcessors())
            {
                processor.Process(document, permittedSegments, documentServer.Document);
            }

            return documentServer.Document;
        }

        private void PostprocessDocument(Document documentContent, IRatDocument document)
        {
            foreach (var postprocessor in _postprocessorFactory.GetDocumentAssemblyPostprocessors())
            {
                postprocessor.Process(documentContent, document);
            }
        }
    }
}
