/*
 * Opens the copy-from-segment dialog through an interaction request. On confirmation, it copies
 * the chosen segment's odd/even page setting and its first section's headers and footers into the
 * current segment's new content. The command is enabled only while the current segment is
 * editable.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Linq;
using GalveRia.Properties;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Common.Commands;
using Common.DevExpressExtensions;
using GalveRia.CopyFromSegmentDialog;
using Services.Application.Contracts;
using Services.Presentation.Contracts;
using Services.Contracts.CurrentDocument;
using Data.Interfaces;

namespace GalveRia.Commands
{
    internal sealed class CopyHeadersAndFootersFromSegmentCommand : AsyncRelayCommand, ICopyHeadersAndFootersFromSegmentCommand
    {
        /// <summary>
        /// Called on each execution, so every dialog gets a fresh view model.
        /// </summary>
        private readonly Func<CopyFromSegmentDialogViewModel> _copyFromSegmentDialogViewModelFactory;

        private readonly IInteractionDialogService _interactionDialogService;

        private readonly ICurrentDocumentService _currentDocumentService;

        private readonly IDocumentEditorState _documentEditorState;


        public CopyHeadersAndFootersFromSegmentCommand(Func<CopyFromSegmentDialogViewModel> copyFromSegmentDialogViewModelFactory, IInteractionDialogService interactionDialogService,
            ICurrentDocumentService currentDocumentService, IDocumentEditorState documentEditorState)
        {
            // Every dependency is checked at construction, so a null one fails here rather than on
            // first use.
            Ensure.That(copyFromSegmentDialogViewModelFactory, "copyFromSegmentDialogViewModelFactory").IsNotNull();
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();

            _copyFromSegmentDialogViewModelFactory = copyFromSegmentDialogViewModelFactory;
            _interactionDialogService = interactionDialogService;
            _currentDocumentService = currentDocumentService;
            _documentEditorState = documentEditorState;

            this.InitializeDelegates(DoCopyHeadersAndFootersFromSegment, CanCopyHeadersAndFootersFromSegment);
        }

        private void DoCopyHeadersAndFootersFromSegment()
        {
            // The request is looked up by the name "CopyFromSegmentDialog". The confirmation's
            // Content carries the view model, which the callback reads back.
            var interactionRequest = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("CopyFromSegmentDialog");
            interactionRequest.Raise(new Confirmation { Title = Resources.CopyHeaderandFooterFromSegmentDialogTitle, Content = _copyFromSegmentDialogViewModelFactory() }, confirmation =>
            {
                // A cancelled dialog changes nothing.
                if (!confirmation.Confirmed)
                {
                    return;
                }

                // The copy target is the new content - Note that the new content only has the main segment so simply use
                // the first section.
                var target = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;

                // The copy source is the selected segment - Note that the selected segment only has the main segment so simply use
                // the first section.
                var copyFromSegmentViewModel = (CopyFromSegmentDialogViewModel)confirmation.Content;
                var copySource = copyFromSegmentViewModel.SelectedSegment.Document;

                // The odd/even flag is set on the whole target document, but headers and footers
                // are copied only between the two first sections; any other sections are left as
                // they are.
                target.DifferentOddAndEvenPages = copySource.DifferentOddAndEvenPages;
                target.Sections.First().CopyHeadersAndFooters(copySource.Sections.First());
            });
        } 

        /// <summary>
        /// Follows the editor state, so the command is disabled whenever the current segment cannot
        /// be edited.
        /// </summary>
        private bool CanCopyHeadersAndFootersFromSegment()
        {
            return _documentEditorState.IsCurrentSegmentEditable;
        }
    }
}
