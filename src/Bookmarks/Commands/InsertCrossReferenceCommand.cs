/*
 * Opens the insert-cross-reference dialog through a named Prism interaction request and, once the
 * user confirms, inserts a reference field to the chosen bookmark into the current segment. The
 * boolean command parameter picks the dialog title and is passed to the dialog as
 * DisplayNotesByDefault. On confirmation, the callback looks up the selected name among the
 * document's content bookmarks, trying the annotation-range form of the name when the plain one is
 * absent. It then inserts the field and refreshes all fields inside one update block. The command
 * is enabled only while the current segment is editable.
 */
using System;
using Bookmarks.Contracts;
using Bookmarks.Enums;
using Bookmarks.Interaction;
using Bookmarks.Properties;
using Bookmarks.Services;
using Bookmarks.ViewModels;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Helpers;
using Common.Interaction;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using SuccincT.Options;

namespace Bookmarks.Commands
{
    internal sealed class InsertCrossReferenceCommand : AsyncRelayCommand<bool>, IInsertCrossReferenceCommand
    {
        /// <summary>
        /// Key under which the dialog service looks up the interaction request; the notes title and
        /// the general title share it.
        /// </summary>
        private const string REQUEST_NAME = "InsertCrossReference";
        /// <summary>
        /// Field types passed to the references service: PAGEREF yields the bookmark's page number,
        /// REF its text.
        /// </summary>
        private const string REFERENCE_TYPE_PAGE = "PAGEREF";
        private const string REFERENCE_TYPE_TEXT = "REF";

        private readonly IInteractionDialogService _interactionDialogService;
        /// <summary>
        /// Invoked on every execution to supply the dialog's content.
        /// </summary>
        private readonly Func<InsertCrossReferenceDialogViewModel> _insertCrossReferenceDialogViewModelFactory;
        private readonly IManageReferencesService _manageReferencesService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentEditorState _documentEditorState;

        public InsertCrossReferenceCommand(
            IInteractionDialogService interactionDialogService,
            Func<InsertCrossReferenceDialogViewModel> insertCrossReferenceDialogViewModelFactory,
            IManageReferencesService manageReferencesService,
            ICurrentDocumentService currentDocumentService,
            IDocumentEditorState documentEditorState)
        {
            Ensure.That(interactionDialogService).IsNotNull();
            Ensure.That(insertCrossReferenceDialogViewModelFactory).IsNotNull();
            Ensure.That(manageReferencesService).IsNotNull();
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(documentEditorState).IsNotNull();

            _interactionDialogService = interactionDialogService;
            _insertCrossReferenceDialogViewModelFactory = insertCrossReferenceDialogViewModelFactory;
            _manageReferencesService = manageReferencesService;
            _currentDocumentService = currentDocumentService;
            _documentEditorState = documentEditorState;

            // Registers the execute and can-execute handlers with the base command; both receive
            // the same boolean parameter.
            InitializeDelegates(DoInsertCrossReference, CanInsertCrossReference);
        }

        private void DoInsertCrossReference(bool shouldDisplayNotesByDefault)
        {
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>(REQUEST_NAME)
                .Raise(new ConfirmationWithParams
                {
                    Title = shouldDisplayNotesByDefault
                        ? Resources.InsertReferenceToNoteDialogViewName
                        : Resources.InsertCrossReferenceDialogViewName,
                    Content = _insertCrossReferenceDialogViewModelFactory(),
                    InteractionParams = new CrossReferenceDialogInteractionParams
                    {
                        DisplayNotesByDefault = shouldDisplayNotesByDefault
                    }
                },
                confirmation =>
                {
                    if (!confirmation.Confirmed)
                    {
                        return;
                    }

                    // The content is the object created by the factory for this Raise, so the cast
                    // matches its type; it carries the user's bookmark and reference choice.
                    var viewModel = (InsertCrossReferenceDialogViewModel)confirmation.Content;
                    var selectedBookmarkName = viewModel.SelectedBookmark.Name;
                    var selectedReferenceData = viewModel.SelectedReferenceData;

                    var document = _currentDocumentService.CurrentDocument;
                    // A name not found as-is is retried in its annotation-range form, so
                    // references to notes resolve; if neither form exists, the callback stops and
                    // nothing is inserted.
                    if (!document.ContentBookmarks.Contains(selectedBookmarkName))
                    {
                        selectedBookmarkName = NoteNameHelper.ToAnnotationRangeName(selectedBookmarkName);
                    }

                    if (!document.ContentBookmarks.Contains(selectedBookmarkName))
                    {
                        return;
                    }

                    // The insertion and the refresh of all fields run between BeginUpdate and
                    // EndUpdate, so the new reference field is updated as part of the same change.
                    document.CurrentSegment.NewContent.BeginUpdate();
                    InsertReferenceField(selectedBookmarkName, selectedReferenceData);
                    document.CurrentSegment.NewContent.UpdateAllFieldsInUiThread(Option<bool>.None());
                    document.CurrentSegment.NewContent.EndUpdate();
                });
        }

        private void InsertReferenceField(string bookmarkName, ReferenceData referenceData)
        {
            // Any ReferenceData other than PageNumber maps to a REF field.
            _manageReferencesService.InsertCrossReference(bookmarkName,
                referenceData == ReferenceData.PageNumber ? REFERENCE_TYPE_PAGE : REFERENCE_TYPE_TEXT);
        }

        private bool CanInsertCrossReference(bool shouldDisplayNotesByDefault)
        {
            return _documentEditorState.IsCurrentSegmentEditable;
        }
    }
}
