/*
 * Inserts a named note number at the caret, but refuses when the caret's paragraph already holds a
 * SEQ field. Execution first runs IsNoteNumberInsertionAllowed; if DoesParagraphContainNoteNumbers
 * finds such a field, it shows an error and stops. Otherwise it raises the note-number dialog with
 * a name suggested from the current selection. On confirmation, the insertion through the
 * references service and a refresh of all fields run inside one BeginUpdate/EndUpdate bracket on
 * the current segment's content.
 */
using System.Linq;
using Bookmarks.Contracts;
using Bookmarks.Interaction;
using Bookmarks.Services;
using Bookmarks.ViewModels;
using Common.Commands;
using Common.Helpers;
using Common.Interaction;
using Common.DevExpressExtensions;
using EnsureThat;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Prism.Interactivity.InteractionRequest;
using SuccincT.Options;
using System;

namespace Bookmarks.Commands;

internal sealed class InsertNoteNumberCommand : AsyncRelayCommand, IInsertNoteNumberCommand
{
    private readonly Func<InsertNoteNumberDialogViewModel> _noteNumberDialogViewModelFactory;
    private readonly IInteractionDialogService _interactionDialogService;
    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
    private readonly ISuggestedBookmarkNameService _suggestedBookmarkNameService;
    private readonly IManageReferencesService _manageReferencesService;
    private readonly IMessageService _messageService;
    private readonly IDocumentEditorState _documentEditorState;

    public InsertNoteNumberCommand(
        Func<InsertNoteNumberDialogViewModel> noteNumberDialogViewModelFactory,
        IInteractionDialogService interactionDialogService,
        IManageReferencesService manageReferencesService,
        ICurrentDocumentService currentDocumentService,
        INewCurrentDocumentEditorService newCurrentDocumentEditorService,
        ISuggestedBookmarkNameService suggestedBookmarkNameService,
        IMessageService messageService,
        IDocumentEditorState documentEditorState)
    {
        Ensure.That(noteNumberDialogViewModelFactory,
                    nameof(noteNumberDialogViewModelFactory)).IsNotNull();
        Ensure.That(interactionDialogService,
                    nameof(interactionDialogService)).IsNotNull();
        Ensure.That(manageReferencesService,
                    nameof(manageReferencesService)).IsNotNull();
        Ensure.That(currentDocumentService,
                    nameof(currentDocumentService)).IsNotNull();
        Ensure.That(newCurrentDocumentEditorService,
                    nameof(newCurrentDocumentEditorService)).IsNotNull();
        Ensure.That(suggestedBookmarkNameService,
                    nameof(suggestedBookmarkNameService)).IsNotNull();
        Ensure.That(messageService,
                    nameof(messageService)).IsNotNull();
        Ensure.That(documentEditorState,
                    nameof(documentEditorState)).IsNotNull();

        _noteNumberDialogViewModelFactory = noteNumberDialogViewModelFactory;
        _interactionDialogService = interactionDialogService;
        _manageReferencesService = manageReferencesService;
        _currentDocumentService = currentDocumentService;
        _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
        _suggestedBookmarkNameService = suggestedBookmarkNameService;
        _messageService = messageService;
        _documentEditorState = documentEditorState;

        InitializeDelegates(DoShowInsertNoteNumberDialog, CanShowInsertNoteNumberDialog);
    }

    private void DoShowInsertNoteNumberDialog()
    {
        // The paragraph check runs before anything else, so the dialog never opens for a paragraph
        // that already has a SEQ field.
        if (!IsNoteNumberInsertionAllowed())
        {
            return;
        }
        
        var interactionRequest =
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("InsertNoteNumber");
        // The document is captured here and reused by the confirmation callback, so the insert
        // targets the document that was current when the dialog was raised.
        var document = _currentDocumentService.CurrentDocument;
        
        // The suggested name is built from the current segment's content, with
        // NoteNameHelper.NoteNameMaxLength passed as its length limit.
        interactionRequest.Raise(
            new ConfirmationWithParams
            {
                Title = Properties.Resources.InsertNoteNumberDialogViewName,
                Content = _noteNumberDialogViewModelFactory(),
                InteractionParams = new InsertNoteNumberDialogInteractionParams(
                    _suggestedBookmarkNameService.GetSuggestedBookmarkNameFromDocumentSelection(
                        document.CurrentSegment.NewContent, NoteNameHelper.NoteNameMaxLength))
            },
            confirmation =>
            {
                if (!confirmation.Confirmed)
                {
                    return;
                }

                // Content is the view model created by the factory above, so the cast relies on
                // the dialog returning that same object.
                var noteNumberDialogViewModel = (InsertNoteNumberDialogViewModel)confirmation.Content;
                // All fields are refreshed before EndUpdate, so the new field gets its value
                // within the same update bracket as the insertion.
                document.CurrentSegment.NewContent.BeginUpdate();
                _manageReferencesService.InsertNoteNumber(noteNumberDialogViewModel.NoteName);
                document.CurrentSegment.NewContent.UpdateAllFieldsInUiThread(Option<bool>.None());
                document.CurrentSegment.NewContent.EndUpdate();
            });
    }

    /// <summary>
    /// Returns true when the caret's paragraph has no SEQ field. Otherwise it shows the
    /// one-note-name-per-paragraph error under the dialog's title and returns false.
    /// </summary>
    private bool IsNoteNumberInsertionAllowed()
    {
        if (!DoesParagraphContainNoteNumbers())
        {
            return true;
        }

        _messageService.ShowError(
            Properties.Resources.InsertNoteNumberDialogViewEnterSingleNoteNameInParagraphErrorMessage,
            Properties.Resources.InsertNoteNumberDialogViewName);
        return false;
    }

    private bool DoesParagraphContainNoteNumbers()
    {
        var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
        // Uses the paragraph at the caret, so a selection spanning several paragraphs is judged by
        // the caret's paragraph alone.
        var paragraph = document.Paragraphs.Get(document.CaretPosition);
                    
        // Any field whose trimmed code starts with SEQ, in any letter case, counts here, not only
        // note-number fields. A code such as seq Figure \* roman blocks insertion just as a
        // note-number field does.
        return document.Fields.Get(paragraph.Range).Any(f => 
            document.GetText(f.CodeRange).Trim().StartsWith("SEQ", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Requires an editable current segment and IsSuitableSelection returning true on the current
    /// editor.
    /// </summary>
    private bool CanShowInsertNoteNumberDialog()
    {
        return _documentEditorState.IsCurrentSegmentEditable &&
               _newCurrentDocumentEditorService.CurrentDocumentEditor.IsSuitableSelection();
    }
}
