/*
 * Opens the insert-hyperlink dialog pre-filled from the hyperlink at or around the current
 * selection, and passes the confirmed values to the references service. The constructor registers
 * DoShowInsertHyperlinkDialog as the execute delegate and CanShowInsertHyperlinkDialog as the
 * can-execute delegate. Execution reads the selection between BeginUpdateDocument and
 * EndUpdateDocument on the caret's sub-document and builds the dialog parameters. The confirmation
 * callback then hands the view model's values, plus the chosen start and length, to
 * InsertHyperlink.
 */
using System.Linq;
using Bookmarks.Contracts;
using Bookmarks.Interaction;
using Bookmarks.Services;
using Common.Commands;
using Common.Interaction;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Hyperlink = DevExpress.XtraRichEdit.API.Native.Hyperlink;
using HyperlinkAddressType = Bookmarks.Enums.HyperlinkAddressType;
using Resources = Bookmarks.Properties.Resources;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Prism.Interactivity.InteractionRequest;
using System;

namespace Bookmarks.Commands;

internal sealed class InsertHyperlinkCommand : AsyncRelayCommand, IInsertHyperlinkCommand
{
    private readonly IDocumentEditorState _documentEditorState;
    private readonly IManageReferencesService _manageReferencesService;
    private readonly IInteractionDialogService _interactionDialogService;
    private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
    /// <summary>
    /// Called on every execution, so each dialog gets a new view model.
    /// </summary>
    private readonly Func<Bookmarks.ViewModels.InsertHyperlinkDialogViewModel> _insertHyperlinkDialogViewModelFactory;

    public InsertHyperlinkCommand(
        IDocumentEditorState documentEditorState,
        IManageReferencesService manageReferencesService,
        IInteractionDialogService interactionDialogService,
        INewCurrentDocumentEditorService currentDocumentEditorService,
        Func<Bookmarks.ViewModels.InsertHyperlinkDialogViewModel> insertHyperlinkDialogViewModelFactory)
    {
        Ensure.That(documentEditorState, 
                    nameof(documentEditorState)).IsNotNull();
        Ensure.That(manageReferencesService,
                    nameof(manageReferencesService)).IsNotNull();
        Ensure.That(interactionDialogService,
                    nameof(interactionDialogService)).IsNotNull();
        Ensure.That(currentDocumentEditorService,
                    nameof(currentDocumentEditorService)).IsNotNull();
        Ensure.That(insertHyperlinkDialogViewModelFactory,
                    nameof(insertHyperlinkDialogViewModelFactory)).IsNotNull();
        
        _documentEditorState = documentEditorState;
        _manageReferencesService = manageReferencesService;
        _interactionDialogService = interactionDialogService;
        _currentDocumentEditorService = currentDocumentEditorService;
        _insertHyperlinkDialogViewModelFactory = insertHyperlinkDialogViewModelFactory;

        InitializeDelegates(DoShowInsertHyperlinkDialog, CanShowInsertHyperlinkDialog);
    }

    private void DoShowInsertHyperlinkDialog()
    {
        var document = _currentDocumentEditorService.CurrentDocumentEditor.Document;
        // The sub-document taken here must be handed back to EndUpdateDocument, and the finally
        // block does that even if building the dialog throws.
        var subDocument = document.CaretPosition.BeginUpdateDocument();
        try
        {

        var range = subDocument.CreateRange(document.Selection.Start.ToInt(), document.Selection.Length);

        // Prefers a hyperlink that the API returns for the selected range. If there is none, it
        // falls back to the first hyperlink whose range contains the selection start, which covers
        // a bare caret placed inside a link.
        var hyperlink = subDocument.Hyperlinks.Get(range).FirstOrDefault() ?? 
                        subDocument.Hyperlinks.FirstOrDefault(h => h.Range.Contains(range.Start));

        // A partly selected link is widened to the whole link. Selecting 3 characters inside a
        // 10-character link yields the 10-character link range, while a 15-character selection
        // that covers the link is kept.
        var selection = (hyperlink is not null && hyperlink.Range.Length > range.Length) ? hyperlink.Range : range;
        // True when there is no hyperlink or its anchor is empty or whitespace. The flag decides
        // both which value fills Address and which AddressType is shown.
        var isNavigateUri = string.IsNullOrWhiteSpace(hyperlink?.Anchor);

        _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("InsertHyperlink").Raise(
            new ConfirmationWithParams
            {
                Title = Resources.InsertHyperlinkDialogViewName,
                Content = _insertHyperlinkDialogViewModelFactory(),
                InteractionParams = new InsertHyperlinkDialogInteractionParams
                {
                    SelectedText = subDocument.GetText(selection),
                    Address = isNavigateUri ? hyperlink?.NavigateUri : hyperlink?.Anchor,
                    TargetFrame = hyperlink?.Target,
                    AddressType = isNavigateUri ? HyperlinkAddressType.NavigateUri : HyperlinkAddressType.LocalPath
                }
            },
            confirmation =>
            {
                // Cancelling leaves the document unchanged.
                if (!confirmation.Confirmed)
                {
                    return;
                }

                var insertHyperlinkDialogViewModel = (Bookmarks.ViewModels.InsertHyperlinkDialogViewModel)confirmation.Content;
                // Start and length come from the possibly widened selection, so the service gets
                // the whole span of an existing link rather than the partial selection.
                _manageReferencesService.InsertHyperlink(
                    insertHyperlinkDialogViewModel.DisplayText,
                    insertHyperlinkDialogViewModel.Address,
                    GetHyperlinkTargetFrame(insertHyperlinkDialogViewModel.DisplayTargetFrame),
                    selection.Start.ToInt(),
                    selection.Length,
                    insertHyperlinkDialogViewModel.AddressType);
            });
        }
        finally
        {
            document.CaretPosition.EndUpdateDocument(subDocument);
        }
    }

    /// <summary>
    /// Maps the target-frame label shown in the dialog back to the stored frame value. Any string
    /// matching neither resource label throws ArgumentOutOfRangeException.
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

        throw new ArgumentOutOfRangeException($"Unknown target frame value {displayTargetFrame}");
    }

    /// <summary>
    /// Enabled only while the current segment is editable.
    /// </summary>
    private bool CanShowInsertHyperlinkDialog()
    {
        return _documentEditorState.IsCurrentSegmentEditable;
    }
}
