/*
 * Adds content-suppression bookmarks to the first cells in the current sub-document that lack one
 * for the given content type. CanChangeContentSuppressionMarker needs the base check to pass and
 * at least one such cell to exist. DoChangeContentSuppressionMarker opens the shared rule dialog
 * in Add mode. On confirmation, it gives every qualifying cell its own bookmark. Each bookmark is
 * recorded in the document's SuppressionBookmarks store under the current segment and created in
 * the editor as a zero-length bookmark at the start of the cell's content. The document is marked
 * dirty once after all insertions.
 */
using System;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using Prism.Interactivity.InteractionRequest;
using GalveRia.ContentSuppression;
using Data;
using Data.Interfaces;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using EnsureThat;
using Common.Commands;
using GalveRia.Commands.Contracts;
using Common.Enums;
using Common.DevExpressExtensions;
using SuccincT.Options;

namespace GalveRia.Commands.Suppression
{
    internal sealed class InsertContentSuppressionMarkerCommand : ChangeContentSuppressionMarkerCommandBase,
        IInsertContentSuppressionMarkerCommand
    {
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly Func<SelectSuppressionRuleDialogParams, SelectSuppressionRuleViewModel> _selectSuppressionRuleViewModelFactory;

        public InsertContentSuppressionMarkerCommand(ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService currentDocumentEditorService, IDocumentEditorState documentEditorState,
            IInteractionDialogService interactionDialogService,
            Func<SelectSuppressionRuleDialogParams, SelectSuppressionRuleViewModel> selectSuppressionRuleViewModelFactory)
            : base(currentDocumentService, currentDocumentEditorService, documentEditorState)
        {
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
            Ensure.That(selectSuppressionRuleViewModelFactory, "selectSuppressionRuleViewModelFactory").IsNotNull();
            _interactionDialogService = interactionDialogService;
            _selectSuppressionRuleViewModelFactory = selectSuppressionRuleViewModelFactory;
        }

        protected override void DoChangeContentSuppressionMarker(ContentSuppressionType contentSuppressionType)
        {
            SelectSuppressionRuleDialogParams selectSuppressionRuleDialogParams =
                CreateSelectSuppressionRuleDialogParams(contentSuppressionType);
            GetSelectSuppressionRuleDialogRequest()
                .Raise(new Confirmation
                {
                    Title = selectSuppressionRuleDialogParams.Title,
                    Content = _selectSuppressionRuleViewModelFactory(selectSuppressionRuleDialogParams)
                }, confirmation =>
                {
                    // On cancel, nothing is inserted and the document is not marked dirty.
                    if (!confirmation.Confirmed)
                        return;

                    SelectSuppressionRuleViewModel viewModel = (SelectSuppressionRuleViewModel)confirmation.Content;
                    // SelectedRuleId is passed on as an Option, so a bookmark can be stored with
                    // no rule id, unlike in the edit command.
                    InsertContentSuppressionMarkers(viewModel.SelectedRuleId, contentSuppressionType,
                        viewModel.SuppressionConditionType);
                });
        }

        protected override bool CanChangeContentSuppressionMarker(ContentSuppressionType contentSuppressionType)
        {
            return base.CanChangeContentSuppressionMarker(contentSuppressionType) &&
                   GetFirstCellsWithoutSuppressionBookmarks(contentSuppressionType).Any();
        }

        private static SelectSuppressionRuleDialogParams CreateSelectSuppressionRuleDialogParams(
            ContentSuppressionType contentSuppressionType)
        {
            // Add mode starts with no preselected rule and with Or as the default condition.
            return new SelectSuppressionRuleDialogParams(SelectSuppressionRuleMode.Add, contentSuppressionType,
                Option<Guid>.None(), SuppressionConditionType.Or);
        }

        private InteractionRequest<Confirmation> GetSelectSuppressionRuleDialogRequest()
        {
            return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>(
                "SelectSuppressionRuleDialog");
        }

        private void InsertContentSuppressionMarkers(Option<Guid> ruleId, ContentSuppressionType contentSuppressionType,
            SuppressionConditionType suppressionConditionType)
        {
            CurrentDocumentEditorService.CurrentDocumentEditor.Document.UpdateCurrentSubDocument(subDoc =>
            {
                // The cells are enumerated inside the update callback, so the set reflects the
                // sub-document at insertion time. Each cell gets its own bookmark.
                foreach (var cell in GetFirstCellsWithoutSuppressionBookmarks(subDoc, contentSuppressionType))
                {
                    InsertSuppressionBookmark(subDoc, cell, ruleId, contentSuppressionType, suppressionConditionType);
                }
            });
            // Called once after the whole batch rather than once per cell.
            CurrentDocumentService.CurrentDocument.MakeDirty();
        }

        private void InsertSuppressionBookmark(SubDocument subDocument, TableCell cell, Option<Guid> ruleId,
            ContentSuppressionType contentSuppressionType, SuppressionConditionType suppressionConditionType)
        {
            // A new Guid for each bookmark keeps the generated names distinct, even when several
            // cells are marked in one run.
            var bookmarkName = BookmarkEx.GetSuppressionBookmarkName(Guid.NewGuid());

            IRatDocument currentDocument = CurrentDocumentService.CurrentDocument;
            // The store entry is added before the editor bookmark, both under the same name, so
            // the two can be matched by that name.
            currentDocument.SuppressionBookmarks.Add(currentDocument.CurrentSegment.SegmentId,
                new SuppressionBookmarkInfo(bookmarkName, suppressionConditionType, contentSuppressionType, ruleId));


            // A zero-length bookmark at the content start marks the cell without covering any of
            // its text.
            subDocument.Bookmarks.Create(cell.ContentRange.Start, 0, bookmarkName);
        }
    }
}
