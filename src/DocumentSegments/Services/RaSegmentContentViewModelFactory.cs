/*
 * Builds the content view model for one segment by looking up its content in the current
 * document's DocumentSegments by id and passing it to an injected delegate that does the
 * construction. The current document is read on every call, so the result follows whichever
 * document is current at that moment.
 */
using System;
using Data.DocumentSegments;
using Services.Contracts.CurrentDocument;
using DocumentSegments.ViewModels;
using EnsureThat;

namespace DocumentSegments.Services
{
    internal class RaSegmentContentViewModelFactory : IRaSegmentContentViewModelFactory
    {
        public RaSegmentContentViewModelFactory(Func<IRaSegmentContent, IRaSegmentContentViewModel> contentViewModelFactory, ICurrentDocumentService currentDocumentService)
        {
            Ensure.That<Func<IRaSegmentContent, IRaSegmentContentViewModel>>(contentViewModelFactory, nameof(contentViewModelFactory)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _contentViewModelFactory = contentViewModelFactory;
            _currentDocumentService = currentDocumentService;
        }

        #region IRaSegmentContentViewModelFactory Members

        public IRaSegmentContentViewModel CreateSegmentContentViewModel(Guid segmentId)
        {
            // Whatever Find returns for the id is handed to the delegate without a check.
            IRaSegmentContent segmentContent = _currentDocumentService.CurrentDocument.DocumentSegments.Find(segmentId);
            return _contentViewModelFactory(segmentContent);
        }

        #endregion


        #region Private Members
        private readonly ICurrentDocumentService _currentDocumentService;
        /// <summary>
        /// Supplied from outside, so the concrete view model type and its construction are decided
        /// by the caller that wires up this factory.
        /// </summary>
        private readonly Func<IRaSegmentContent, IRaSegmentContentViewModel> _contentViewModelFactory;
        #endregion
    }
}
