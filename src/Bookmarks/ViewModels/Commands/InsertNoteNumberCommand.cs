/*
 * Command that inserts a numbered note at the caret's paragraph after asking the user for a note
 * name. It can run only while the current segment is editable and the editor reports a suitable
 * selection. On execution it first refuses, with an error message, when the caret's paragraph
 * already holds a SEQ field. Otherwise it opens a confirmation dialog prefilled with a name
 * suggested from the current selection. On confirmation it hands the entered name to the reference
 * service and marks the document dirty.
 */
using System;
using System.Linq;
using Bookmarks.Contracts;
using Bookmarks.Contracts.Interaction;
using Bookmarks.Properties;
using Bookmarks.Services;
using Bookmarks.Services.InsertNoteNumber;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Interaction;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using global::Services.Application.Contracts;
using global::Services.Application.Contracts.MessageService;
using global::Services.Contracts.CurrentDocument;
using global::Services.Presentation.Contracts;

namespace Bookmarks.ViewModels.Commands;

internal sealed class InsertNoteNumberCommand : AsyncRelayCommand, IInsertNoteNumberCommand
{
    private readonly Func<InsertNoteNumberDialogViewModel> _noteNumberDialogViewModelFactory;
    private readonly IInteractionDialogService _interactionDialogService;
    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
    private readonly ISuggestedNoteNameService _suggestedNoteNameService;
    private readonly IManageReferencesService _manageReferencesService;
    private readonly IMessageService _messageService;
    private readonly IDocumentEditorState _documentEditorState;

    public InsertNoteNumberCommand(Func<InsertNoteNumberDialogViewModel> noteNumberDialogViewModelFactory, IInteractionDialogService interactionDialogService,
        IManageReferencesService manageReferencesService, ICurrentDocumentService currentDocumentService, INewCurrentDocumentEditorService newCurrentDocumentEditorService,
        ISuggestedNoteNameService suggestedNoteNameService, IMessageService messageService, IDocumentEditorState documentEditorState)
    {
        Ensure.That(noteNumberDialogViewModelFactory, "noteNumberDialogViewModelFactory").IsNotNull();
        Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
        Ensure.That(manageReferencesService, "manageReferencesService").IsNotNull();
        Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
        Ensure.That(newCurrentDocumentEditorService, "newCurrentDocumentEditorService").IsNotNull();
        Ensure.That(suggestedNoteNameService, "suggestedNoteNameService").IsNotNull();
        Ensure.That(messageService, "messageService").IsNotNull();
        Ensure.That(documentEditorState, "documentEditorState").IsNotNull();

        _noteNumberDialogViewModelFactory = noteNumberDialogViewModelFactory;
        _interactionDialogService = interactionDialogService;
        _manageReferencesService = manageReferencesService;
        _currentDocumentService = currentDocumentService;
        _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
        _suggestedNoteNameService = suggestedNoteNameService;
        _messageService = messageService;
        _documentEditorState = documentEditorState;

        // Registers the execute and can-execute delegates with the base relay command.
        InitializeDelegates(DoShowInsertNoteNumberDialog, CanShowInsertNoteNumberDialog);
    }

    private void DoShowInsertNoteNumberDialog()
    {
        // The paragraph check runs before the dialog opens, so a rejected paragraph never prompts
        // the user for a name.
        if (!IsNoteNumberInsertionAllowed())
        {
            return;
        }

        // The interaction request is looked up by the string key "InsertNoteNumber".
        var request = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("InsertNoteNumber");

        // A new dialog view model is created for each invocation. The suggested name is computed
        // from the selection at the moment the dialog opens.
        var notification = new ConfirmationWithParams
        {
            Title = Resources.InsertNoteNumberDialogViewName,
            Content = _noteNumberDialogViewModelFactory.Invoke(),
            InteractionParams = new InsertNoteNumberDialogInteractionParams(
                _suggestedNoteNameService.GetSuggestedNoteNameFromDocumentSelection(_currentDocumentService.CurrentDocument.CurrentSegment.NewContent)
            )
        };

        // The callback runs when the dialog closes; if the user did not confirm, nothing is
        // inserted.
        request.Raise(notification, confirmation =>
        {
            if (!confirmation.Confirmed)
            {
                return;
            }

            // The cast depends on Content still being the view model assigned when the
            // notification was built.
            var vm = (InsertNoteNumberDialogViewModel)confirmation.Content;
            InsertNoteNumber(vm.NoteName);
        });
    }

    private bool CanShowInsertNoteNumberDialog()
    {
        // Both conditions must hold: a suitable selection in a read-only segment still disables
        // the command.
        return _documentEditorState.IsCurrentSegmentEditable && _newCurrentDocumentEditorService.CurrentDocumentEditor.IsSuitableSelection();
    }

    private bool IsNoteNumberInsertionAllowed()
    {
        // Insertion is allowed when the paragraph has no SEQ field; otherwise an error is shown
        // and false is returned.
        if (!DoesParagraphContainNoteNumbers())
        {
            return true;
        }

        _messageService.ShowError(Resources.InsertNoteNumberDialogViewEnterSingleNoteNameInParagraphErrorMessage, Resources.InsertNoteNumberDialogViewName);
        return false;
    }

    private bool DoesParagraphContainNoteNumbers()
    {
        var document = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
        var paragraph = document.Paragraphs.Get(document.CaretPosition);
        // A field counts when its trimmed code starts with "SEQ" in any letter case, so a code of
        // " seq NoteNumber" matches. Any SEQ field in the paragraph blocks insertion, not only
        // NoteNumber ones.
        return document.Fields.Get(paragraph.Range).Any(f => document.GetText(f.CodeRange).Trim().StartsWith("SEQ", StringComparison.OrdinalIgnoreCase));
    }

    private void InsertNoteNumber(string noteName)
    {
        _manageReferencesService.InsertNoteNumber(noteName);
        // The document is flagged dirty only after the insertion call returns.
        _currentDocumentService.CurrentDocument.IsDirty = true;
    }
}
