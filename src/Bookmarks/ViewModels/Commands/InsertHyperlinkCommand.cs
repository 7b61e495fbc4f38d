/*
 * Opens the insert-hyperlink dialog over the current editor selection and, on confirmation, calls
 * InsertHyperlink on the manage-references service. Before the dialog opens, it puts the document
 * in update mode and finds a hyperlink under the selection. It widens the target range to that
 * link and prefills the dialog with its text, address, target frame and address type. The result
 * comes back through the UpdateHyperlink callback, which reuses the range captured before the
 * dialog. The command can run only while the current segment is editable.
 */
using System;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using Prism.Interactivity.InteractionRequest;
using EnsureThat;
using Common.Commands;
using Common.Interaction;
using Bookmarks.Contracts;
using Bookmarks.Contracts.Interaction;
using Bookmarks.Services;
using Bookmarks.Properties;
using Services.Presentation.Contracts;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;

namespace Bookmarks.ViewModels.Commands
{
    internal sealed class InsertHyperlinkCommand : AsyncRelayCommand, IInsertHyperlinkCommand
    {
        private readonly IDocumentEditorState _documentEditorState;
        private readonly IManageReferencesService _manageReferencesService;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly Func<InsertHyperlinkDialogViewModel> _insertHyperlinkDialogViewModelFactory;

        public InsertHyperlinkCommand(IDocumentEditorState documentEditorState,
            IManageReferencesService manageReferencesService,
            IInteractionDialogService interactionDialogService,
            INewCurrentDocumentEditorService currentDocumentEditorService,
            Func<InsertHyperlinkDialogViewModel> insertHyperlinkDialogViewModelFactory)
        {
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(manageReferencesService, nameof(manageReferencesService)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(insertHyperlinkDialogViewModelFactory, nameof(insertHyperlinkDialogViewModelFactory)).IsNotNull();

            _documentEditorState = documentEditorState;
            _manageReferencesService = manageReferencesService;
            _interactionDialogService = interactionDialogService;
            _currentDocumentEditorService = currentDocumentEditorService;
            _insertHyperlinkDialogViewModelFactory = insertHyperlinkDialogViewModelFactory;
            InitializeDelegates(DoShowInsertHyperlinkDialog, CanShowInsertHyperlinkDialog);
        }

        private void DoShowInsertHyperlinkDialog()
        {
            Document document = _currentDocumentEditorService.CurrentDocumentEditor.Document;
            // The document is in update mode from here until EndUpdateDocument, which runs after
            // Raise returns.
            SubDocument subDocument = document.CaretPosition.BeginUpdateDocument();
            // The range covers the current selection by offset and length; with nothing selected,
            // it is an empty range at the caret.
            DocumentRange range = subDocument.CreateRange(document.Selection.Start.ToInt(), document.Selection.Length);
            // Prefers a hyperlink found within the range; failing that, it takes the first one
            // whose range holds the range start, which catches a bare caret inside a link.
            Hyperlink enclosingHyperlink = subDocument.Hyperlinks.Get(range).FirstOrDefault()
                ?? subDocument.Hyperlinks.FirstOrDefault(h => h.Range.Contains(range.Start));
            // Widens to the whole link when the link is longer than the selection. A caret inside
            // a 12-character link gives length 0 here, so selection becomes the link's
            // 12-character range, and both the prefilled text and the later insert use it.
            DocumentRange selection = enclosingHyperlink != null && enclosingHyperlink.Range.Length > range.Length
                ? enclosingHyperlink.Range
                : range;
            // No hyperlink, or one without an anchor, counts as external, so a fresh dialog opens
            // in web-page-or-document mode with no address or frame.
            bool isExternal = string.IsNullOrWhiteSpace(enclosingHyperlink?.Anchor);
            InteractionRequest<Confirmation> interactionRequest = _interactionDialogService
                .GetInteractionRequest<InteractionRequest<Confirmation>>("InsertHyperlink");
            var confirmationWithParams = new ConfirmationWithParams
            {
                Title = Resources.InsertHyperlinkDialogViewName,
                Content = _insertHyperlinkDialogViewModelFactory(),
                InteractionParams = new InsertHyperlinkDialogInteractionParams
                {
                    SelectedText = subDocument.GetText(selection),
                    Address = isExternal ? enclosingHyperlink?.NavigateUri : enclosingHyperlink?.Anchor,
                    TargetFrame = enclosingHyperlink?.Target,
                    AddressType = isExternal ? HyperlinkAddressType.WebPageOrDocument : HyperlinkAddressType.PlaceInDocument
                }
            };

            // The try/finally ends the update even if showing the dialog throws.
            try
            {
                interactionRequest.Raise(confirmationWithParams, UpdateHyperlink);
            }
            finally
            {
                document.CaretPosition.EndUpdateDocument(subDocument);
            }

            void UpdateHyperlink(Confirmation confirmation)
            {
                if (!confirmation.Confirmed)
                {
                    return;
                }

                // Content is the view model the factory created above, now holding the user's
                // edits.
                var viewModel = (InsertHyperlinkDialogViewModel)confirmation.Content;
                // Start and length come from the selection computed before the dialog opened;
                // display text for the target frame that matches neither known value makes
                // GetHyperlinkTargetFrame throw here.
                _manageReferencesService.InsertHyperlink(viewModel.DisplayText, viewModel.Address,
                    GetHyperlinkTargetFrame(viewModel.DisplayTargetFrame), selection.Start.ToInt(), selection.Length,
                    viewModel.AddressType);
            }
        }

        private bool CanShowInsertHyperlinkDialog() => _documentEditorState.IsCurrentSegmentEditable;

        /// <summary>
        /// Maps the localized display text back to the stored frame value by exact string
        /// comparison; anything else, null included, throws.
        /// </summary>
        private static string GetHyperlinkTargetFrame(string displayTargetFrame)
        {
            if (displayTargetFrame == Resources.DisplayTargetFrameNewWindow)
            {
                return Resources.HyperlinkTargetFrameNewWindow;
            }

            if (displayTargetFrame == Resources.DisplayTargetFrameSameFrame)
            {
                return Resources.HyperlinkTargetFrameSameFrame;
            }

            throw new ArgumentOutOfRangeException("Unknown target frame value " + displayTargetFrame);
        }
    }
}
