/*
 * Accepts or rejects tracked revisions across the current document. Each command walks every
 * segment content of the current document, applies the operation to that segment's main body, then
 * has the header/footer service run the same operation on each header and footer sub-document of
 * the segment. The two command classes have the same shape and services. Neither keeps state
 * between runs beyond its injected references, and each registers its handler with
 * InitializeDelegates in its constructor.
 */
using GalveRia.Commands.Contracts;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using EnsureThat;
using Common.Commands;
using Data.Extensions;
using DevExpress.XtraRichEdit.API.Native;

namespace GalveRia.Commands.Revision
{
    #region [====== AcceptAllRevisionsCommand ======]

    /// <summary>
    /// Accepts every tracked change in all segment documents, including their headers and footers.
    /// </summary>
    internal sealed class AcceptAllRevisionsCommand : AsyncRelayCommand, IAcceptAllRevisionsCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRadDocumentEditorFactory _radDocumentEditorFactory;
        /// <summary>
        /// Supplies the header and footer sub-documents; the command never enumerates them itself.
        /// </summary>
        private readonly IHeaderFooterService _headerFooterService;

        public AcceptAllRevisionsCommand(ICurrentDocumentService currentDocumentService,
            IRadDocumentEditorFactory radDocumentEditorFactory, IHeaderFooterService headerFooterService)
        {
            // Null dependencies throw here, so the handler can dereference the fields without
            // checks.
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(radDocumentEditorFactory, "radDocumentEditorFactory").IsNotNull();
            Ensure.That(headerFooterService, "headerFooterService").IsNotNull();
            _currentDocumentService = currentDocumentService;
            _radDocumentEditorFactory = radDocumentEditorFactory;
            _headerFooterService = headerFooterService;

            // Only the execute handler is passed here, DoAcceptAllRevisions.
            InitializeDelegates(DoAcceptAllRevisions);
        }

        private void DoAcceptAllRevisions()
        {
            // Segments are processed one after another, and a document with no segment contents
            // changes nothing.
            foreach (var document in
                _currentDocumentService
                    .CurrentDocument
                    .GetAllSegmentContents())
            {
                // Main body revisions are accepted first; headers and footers are sub-documents
                // handled separately through the service.
                AcceptAllRevisions(document);

                // The callback applies acceptance to each header or footer sub-document of this
                // segment.
                _headerFooterService.UpdateHeadersAndFootersNew(document,
                    subDoc => document.Revisions.AcceptAll(subDoc));
            }
        }

        /// <summary>
        /// Accepts revisions in the main body only; header and footer revisions are left to the
        /// service callback.
        /// </summary>
        private void AcceptAllRevisions(Document document)
        {
            document.Revisions.AcceptAll();
        }
    }

    #endregion

    #region [====== RejectAllRevisionsCommand ======]

    /// <summary>
    /// Rejects every tracked change in all segment documents, including their headers and footers.
    /// </summary>
    internal sealed class RejectAllRevisionsCommand : AsyncRelayCommand, IRejectAllRevisionsCommand
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRadDocumentEditorFactory _radDocumentEditorFactory;
        private readonly IHeaderFooterService _headerFooterService;

        public RejectAllRevisionsCommand(ICurrentDocumentService currentDocumentService,
            IRadDocumentEditorFactory radDocumentEditorFactory, IHeaderFooterService headerFooterService)
        {
            // These are the same null checks as in the accept command, so a missing service fails
            // at construction rather than at execution.
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(radDocumentEditorFactory, "radDocumentEditorFactory").IsNotNull();
            Ensure.That(headerFooterService, "headerFooterService").IsNotNull();
            _currentDocumentService = currentDocumentService;
            _radDocumentEditorFactory = radDocumentEditorFactory;
            _headerFooterService = headerFooterService;

            // Registers DoRejectAllRevisions as the execute handler, in the same way as the accept
            // command.
            InitializeDelegates(DoRejectAllRevisions);
        }

        private void DoRejectAllRevisions()
        {
            // Each segment's body is rejected before its headers and footers, in the same order
            // the accept command uses.
            foreach (var document in
                _currentDocumentService
                    .CurrentDocument
                    .GetAllSegmentContents())
            {
                RejectAllRevisions(document);

                // Each header and footer sub-document has its revisions rejected through the same
                // service callback.
                _headerFooterService.UpdateHeadersAndFootersNew(document,
                    subDoc => document.Revisions.RejectAll(subDoc));
            }
        }

        /// <summary>
        /// Rejects revisions in the segment body only, passing the segment document itself as the
        /// target.
        /// </summary>
        private void RejectAllRevisions(Document document)
        {
            document.Revisions.RejectAll(document);
        }
    }

    #endregion
}
