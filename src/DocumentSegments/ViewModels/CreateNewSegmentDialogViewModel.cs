/*
 * Drives the dialog that adds a new segment to the current document's hierarchy. Interaction
 * params fill the dialog fields and the segment content. On confirm, an add command is built from
 * the current document id and that content, filled in from the dialog by the converter, and run on
 * a background task. The new item is then queried back by id, converted to a view model, added
 * under the parent, attached to content tracking and selected in the tree. Only after all of that
 * does the base confirm run.
 */
using System;
using System.Threading.Tasks;
using DevExpress.XtraRichEdit.API.Native;
using DocumentSegments.Converters;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.ViewModels.Interaction;
using EnsureThat;
using Services.Presentation.Contracts;
using SuccincT.Options;
using static Common.Extensions.OptionExtensions;

namespace  DocumentSegments.ViewModels
{
    /// <summary>
    /// Represents ViewModel for CreateNewItem dialog.
    /// </summary>
    internal sealed class CreateNewSegmentDialogViewModel
        : EditOrCreateNewSegmentDialogViewModelBase, ICreateNewSegmentDialogViewModel, IDocumentEditorStateAware
    {
        private readonly IRaSegmentHierarchyTreeViewModel _tree;
        private readonly IRaSegmentContentTrackingService _segmentContentTrackingService;
        /// <summary>
        /// Stays None until a matching interaction arrives, so confirming without one sends the add
        /// command no content.
        /// </summary>
        private Option<Document> _segmentContent = Option<Document>.None();

        public CreateNewSegmentDialogViewModel(
            SegmentItemTagContainerViewModel segmentItemTagContainer,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService raCurrentDocumentService,
            IRaSegmentItemConverter segmentItemConverter,
            ISuppressionRuleRepository suppressionRuleRepository,
            IDocumentEditorState documentEditorState,
            IRaSegmentItemContainerViewModel parent,
            IRaSegmentHierarchyTreeViewModel tree,
            Func<PageNumberSettingsViewModel> pageNumberSettingsViewModelFactory,
            IRaSegmentContentTrackingService segmentContentTrackingService,
            IApplicationModeState applicationModeState)
            : base(
                segmentItemTagContainer,
                segmentHierarchyService,
                raCurrentDocumentService,
                segmentItemConverter,
                suppressionRuleRepository,
                documentEditorState,
                parent,
                pageNumberSettingsViewModelFactory,
                applicationModeState)
        {
            Ensure.That(tree, nameof(tree)).IsNotNull();
            Ensure.That(segmentContentTrackingService, nameof(segmentContentTrackingService)).IsNotNull();

            this._tree = tree;
            this._segmentContentTrackingService = segmentContentTrackingService;
            // Runs last, after the guards, so Name has a default that OnInteractionRequested may
            // later overwrite.
            this.InitializeDefaultName();
        }

        /// <summary>
        /// This method gets called when the <see cref="CreateNewSegmentDialogViewModel"/> opens.
        /// </summary>
        /// <param name="interactionParams">The parameters.</param>
        public void OnInteractionRequested(Common.Interaction.IInteractionParams interactionParams)
        {
            // Params of any other type are ignored, and the dialog keeps its current values.
            if (!(interactionParams is CreateNewSegmentDialogInteractionParams p))
            {
                return;
            }

            this._segmentContent = p.SegmentContent.Some();
            this.Name = p.Name;
            this.SegmentType = p.SegmentType;
            this.LinkToPreviousSectionHeader = p.LinkToPreviousSectionHeader;
            this.LinkToPreviousSectionFooter = p.LinkToPreviousSectionFooter;
        }

        public override bool IsEditingMode => false;

        protected override async Task DoConfirmAsync()
        {
            this.IsBusy = true;

            // The command is built first so that Map can copy the dialog's state onto it before it
            // is executed.
            var newSegmentCommand = new AddNewSegmentCommand(this.RaCurrentDocumentService.CurrentDocument.Id, this._segmentContent);
            this.SegmentItemConverter.Map(this, newSegmentCommand);

            try
            {
                // Both service calls run on the thread pool, and the query starts only after the
                // add is awaited, so it can find the new item.
                await Task.Run(
                    () =>
                    {
                        this.SegmentHierarchyService.Execute(newSegmentCommand);
                    });

                // The cast throws if the query returns something that is not a segment item.
                var newSegmentItemData = (Data.DocumentSegments.IRaSegmentItem)await Task.Run(
                    () =>
                    {
                        return this.SegmentHierarchyService.Execute(
                            new FindSegmentHierarchyItemQuery(this.RaCurrentDocumentService.CurrentDocument.Id, this.Id));
                    });
                var newSegmentItem = SegmentItemConverter.ToViewModel(newSegmentItemData);
                // The item is added to the parent before it is selected, so the tree already holds
                // it when the selection changes.
                this.Parent.Children.Add(newSegmentItem);
                this._segmentContentTrackingService.AttachContentToSegment(newSegmentItem);

                // Select created Model.
                this._tree.SegmentItemSelector.SelectedItem = newSegmentItem;
            }
            finally
            {
                // Cleared even when the command or the query throws; in that case the exception
                // propagates and the base confirm is skipped.
                this.IsBusy = false;
            }

            await base.DoConfirmAsync();
        }
    }
}
