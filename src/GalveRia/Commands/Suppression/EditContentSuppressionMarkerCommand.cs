/*
 * Changes the rule and condition of an existing content-suppression bookmark in the current
 * sub-document. CanChangeContentSuppressionMarker needs the base check to pass, a bookmark to be
 * found through the first cells that carry one, and that bookmark to allow a rule change.
 * DoChangeContentSuppressionMarker opens the shared rule dialog in Edit mode, prefilled from the
 * bookmark. On confirmation, it replaces the bookmark's model in the document's
 * SuppressionBookmarks store and recreates the editor bookmark over the same range. It then marks
 * the document dirty and raises a domain event carrying the current segment id.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using Prism.Interactivity.InteractionRequest;
using GalveRia.ContentSuppression;
using Data;
using Data.Interfaces;
using DocumentSegments.Contracts.Events;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using EnsureThat;
using Common.Commands;
using Common.Enums;
using Common.Events;
using Common.DevExpressExtensions;
using SuccincT.Options;
using Common.Extensions;

namespace GalveRia.Commands.Suppression
{
    internal sealed class EditContentSuppressionMarkerCommand : ChangeContentSuppressionMarkerCommandBase, IEditContentSuppressionMarkerCommand
    {
        private readonly IInteractionDialogService _interactionDialogService;
        /// <summary>
        /// Builds the dialog view model from its parameters. The result becomes the Confirmation
        /// content, which the callback casts back to read the user's choice.
        /// </summary>
        private readonly Func<SelectSuppressionRuleDialogParams, SelectSuppressionRuleViewModel> _selectSuppressionRuleViewModelFactory;

        public EditContentSuppressionMarkerCommand(ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService currentDocumentEditorService, IDocumentEditorState documentEditorState,
            IInteractionDialogService interactionDialogService,
            Func<SelectSuppressionRuleDialogParams, SelectSuppressionRuleViewModel>
                selectSuppressionRuleViewModelFactory)
            : base(currentDocumentService, currentDocumentEditorService, documentEditorState)
        {
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
            Ensure.That(selectSuppressionRuleViewModelFactory, "selectSuppressionRuleViewModelFactory").IsNotNull();
            _selectSuppressionRuleViewModelFactory = selectSuppressionRuleViewModelFactory;
            _interactionDialogService = interactionDialogService;
        }

        protected override void DoChangeContentSuppressionMarker(ContentSuppressionType suppressionType)
        {
            // Assumes the lookup finds a bookmark. The same lookup gates
            // CanChangeContentSuppressionMarker.
            Bookmark suppressionBookmark = GetSuppressionBookmark(suppressionType).Value;

            var selectSuppressionRuleDialogParams = CreateSelectSuppressionRuleDialogParams(suppressionType,
                suppressionBookmark);
            GetSelectSuppressionRuleDialogRequest()
                .Raise(new Confirmation
                {
                    Title = selectSuppressionRuleDialogParams.Title,
                    Content = _selectSuppressionRuleViewModelFactory(selectSuppressionRuleDialogParams)
                }, confirmation =>
                {
                    // On cancel, the bookmark, the dirty flag and the events are left untouched.
                    if (!confirmation.Confirmed)
                        return;

                    SelectSuppressionRuleViewModel viewModel = (SelectSuppressionRuleViewModel) confirmation.Content;
                    // When the user picks no rule, a fresh Guid is used, so the edited bookmark
                    // always ends up with a rule id.
                    UpdateSuppressionBookmark(suppressionBookmark,
                        viewModel.SelectedRuleId.OrValue(Guid.NewGuid), viewModel.SuppressionConditionType);
                    CurrentDocumentService.CurrentDocument.MakeDirty();
                    RaiseContentSuppressionMarkerChangedEvent();
                });
        }

        protected override bool CanChangeContentSuppressionMarker(ContentSuppressionType contentSuppressionType)
        {
            // MatchResult gives false when no bookmark is found, so the command is disabled in
            // that case.
            return base.CanChangeContentSuppressionMarker(contentSuppressionType) &&
                   GetSuppressionBookmark(contentSuppressionType).MatchResult(
                     IsPossibleToChangeSuppressionRuleToAnother, false);
        }

        private SelectSuppressionRuleDialogParams CreateSelectSuppressionRuleDialogParams(
            ContentSuppressionType contentSuppressionType, Bookmark suppressionBookmark)
        {
            // Prefills the dialog with the bookmark's current rule id and condition, using None
            // when the bookmark carries no condition.
            return new SelectSuppressionRuleDialogParams(SelectSuppressionRuleMode.Edit, contentSuppressionType,
                GetSuppressionRuleId(suppressionBookmark),
                TryGetSuppressionConditionType(suppressionBookmark).OrValue(() => SuppressionConditionType.None));
        }

        private InteractionRequest<Confirmation> GetSelectSuppressionRuleDialogRequest()
        {
            // Uses the same dialog key as the insert command, so both commands drive one dialog.
            return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>(
                "SelectSuppressionRuleDialog");
        }

        private void UpdateSuppressionBookmark(Bookmark suppressionBookmark, Guid ruleId,
            SuppressionConditionType conditionType)
        {
            IRatDocument currentDocument = CurrentDocumentService.CurrentDocument;
            Document document = CurrentDocumentEditorService.CurrentDocumentEditor.Document;

            // Start and length are read before the bookmark is removed, so the recreated bookmark
            // spans exactly the same text.
            var startPositionIndex = suppressionBookmark.Range.Start.ToInt();
            var length = suppressionBookmark.Range.Length;

            // The model is fetched before it is removed from the store, then mutated and re-added
            // under the current segment id.
            var suppressionBookmarkModel = GetSuppressionRuleBookmarkModel(suppressionBookmark);

            currentDocument.SuppressionBookmarks.Remove(suppressionBookmark.Name,
                currentDocument.CurrentSegment.SegmentId);

            suppressionBookmarkModel.SuppressionConditionType = conditionType;
            suppressionBookmarkModel.RuleId = ruleId;
            currentDocument.SuppressionBookmarks.Add(currentDocument.CurrentSegment.SegmentId,
                suppressionBookmarkModel);

            // The editor bookmark is removed and recreated under the model's BookmarkName. This
            // keeps the editor in step with the store entry that was just replaced.
            document.UpdateCurrentSubDocument(subDoc =>
            {
                subDoc.Bookmarks.Remove(suppressionBookmark);
                subDoc.Bookmarks.Create(subDoc.CreateRange(startPositionIndex, length),
                    suppressionBookmarkModel.BookmarkName);
            });
        }

        private void RaiseContentSuppressionMarkerChangedEvent()
        {
            DomainEvents.Raise(
                new ContentSuppressionMarkerChangedEvent(CurrentDocumentService.CurrentDocument.CurrentSegment.SegmentId));
        }

        private Option<Bookmark> GetSuppressionBookmark(ContentSuppressionType contentSuppressionType)
        {
            // Works only within the current sub-document. The bookmark is looked up from the
            // single cell that TrySingle yields among the first cells that already have
            // suppression bookmarks.
            return CurrentDocumentEditorService.CurrentDocumentEditor.Document.GetFromCurrentSubDocument(
                subDoc => GetFirstCellsWithSuppressionBookmarks(subDoc, contentSuppressionType).TrySingle()
                    .FastMap(cell => GetSuppressionBookmark(subDoc, cell, contentSuppressionType)));
        }

        private bool IsPossibleToChangeSuppressionRuleToAnother(Bookmark suppressionBookmark)
        {
            // A change is allowed if the document has any content-suppression rule. Without any
            // rules, it is allowed only when the bookmark's condition is None. For example, with
            // zero rules and a bookmark whose condition is Or, the result is false.
            return DoesDocumentHaveSuppressionRules() ||
                   (TryGetSuppressionConditionType(suppressionBookmark).Match(out var suppressionConditionType) &&
                    suppressionConditionType == SuppressionConditionType.None);
        }

        private bool DoesDocumentHaveSuppressionRules()
        {
            return CurrentDocumentService.CurrentDocument.CustomValidationRules.GetContentSuppressionRules().Any();
        }
    }
}
