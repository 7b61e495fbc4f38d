/*
 * Opens the create-segment dialog for a container in the segment tree and, once the user confirms,
 * refreshes that container's item order and announces the hierarchy change. The abstract base
 * holds the shared flow. It builds the dialog view model with the injected factory, raises the
 * interaction request set through SetInteractionRequest, and can run a continuation with the new
 * segment's id. The sealed command supplies the selected tree item and is enabled only while the
 * editor is editable and a container is selected.
 */
using System;
using DocumentSegments.ViewModels.Interaction;
using Common.Commands;
using Common.Events;
using Common.Interaction;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Events;
using DocumentSegments.Services;
using EnsureThat;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels.Commands
{
    // Note: This command class is synchronous.

    internal sealed class CreateNewSegmentCommand : CreateNewSegmentCommandBase, ICreateNewSegmentCommand
    {
        /// <summary>
        /// Read by CanCreateNewSegment so the command is enabled only while the editor is in
        /// editable mode.
        /// </summary>
        private readonly IDocumentEditorState _documentEditorState;

        public CreateNewSegmentCommand(IRaSegmentHierarchyTreeViewModel treeViewModel, IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService, IEventAggregator eventAggregator,
            Func<IRaSegmentItemContainerViewModel, ICreateNewSegmentDialogViewModel> createNewSegmentDialogViewModelFactory, IDocumentEditorState documentEditorState)
            : base(treeViewModel, segmentItemOrderUpdateService, eventAggregator, createNewSegmentDialogViewModelFactory)
        {
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();

            _documentEditorState = documentEditorState;

            // Both delegates ignore the command parameter and work from the tree's current
            // selection.
            InitializeDelegates(DoCreateNewSegment, CanCreateNewSegment);
        }
        
        private void DoCreateNewSegment(object _)
        {
            // The direct cast relies on CanCreateNewSegment having held: if the selection is not a
            // container, this throws InvalidCastException instead of doing nothing.
            CreateNewSegment((IRaSegmentItemContainerViewModel)TreeViewModel.SegmentItemSelector.SelectedItem);
        }

        private bool CanCreateNewSegment(object _)
        {
            return (_documentEditorState.EditorMode == DocumentEditorMode.Editable) && (TreeViewModel.SegmentItemSelector.SelectedItem is IRaSegmentItemContainerViewModel);
        }
    }

    internal abstract class CreateNewSegmentCommandBase : BusyIndicativeCommand<object>, ICreateNewSegmentCommandBase
    {
        /// <summary>
        /// Not set by the constructor. It stays null until SetInteractionRequest is called, and
        /// CreateNewSegment dereferences it, so the view must hand it over before the command runs.
        /// </summary>
        private IAsyncInteractionRequest<Confirmation> _createNewSegmentRequest;
        private readonly Func<IRaSegmentItemContainerViewModel, ICreateNewSegmentDialogViewModel> _createNewSegmentDialogViewModelFactory;
        protected readonly IRaSegmentHierarchyTreeViewModel TreeViewModel;
        protected readonly IRaSegmentItemOrderUpdateService SegmentItemOrderUpdateService;
        protected readonly IEventAggregator EventAggregator;
        
        protected CreateNewSegmentCommandBase(IRaSegmentHierarchyTreeViewModel treeViewModel, IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService, IEventAggregator eventAggregator,
            Func<IRaSegmentItemContainerViewModel, ICreateNewSegmentDialogViewModel> createNewSegmentDialogViewModelFactory)
        {
            Ensure.That(treeViewModel, nameof(treeViewModel)).IsNotNull();
            Ensure.That(segmentItemOrderUpdateService, nameof(segmentItemOrderUpdateService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(createNewSegmentDialogViewModelFactory, nameof(createNewSegmentDialogViewModelFactory)).IsNotNull();

            TreeViewModel = treeViewModel;
            SegmentItemOrderUpdateService = segmentItemOrderUpdateService;
            EventAggregator = eventAggregator;
            _createNewSegmentDialogViewModelFactory = createNewSegmentDialogViewModelFactory;
        }
        
        public void SetInteractionRequest(IAsyncInteractionRequest<Confirmation> createNewSegmentRequest)
        {
            Ensure.That(createNewSegmentRequest, nameof(createNewSegmentRequest)).IsNotNull();

            _createNewSegmentRequest = createNewSegmentRequest;
        }

        /// <summary>
        /// The dialog view model is created first so that one instance serves as the dialog content
        /// and, after confirmation, supplies the new segment's Id to continuationCallback. Both
        /// optional parameters may be null: the params are passed through to the dialog as they
        /// are, and a null callback is skipped.
        /// </summary>
        protected void CreateNewSegment(IRaSegmentItemContainerViewModel segmentContainer, CreateNewSegmentDialogInteractionParams createNewSegmentDialogInteractionParams = null, Func<Guid, System.Threading.Tasks.Task> continuationCallback = null)
        {
            var viewModel = _createNewSegmentDialogViewModelFactory(segmentContainer);

            _createNewSegmentRequest.Raise(
                new ConfirmationWithParams
                {
                    Title = Properties.Resources.EditOrCreateNewSegmentDialogViewTitle,
                    Content = viewModel,
                    InteractionParams = createNewSegmentDialogInteractionParams
                },
                async context =>
                {
                    // A cancelled dialog ends here, so the order update, the hierarchy event and
                    // the continuation all do not run.
                    if (!context.Confirmed)
                        return;

                    // Reordering comes before the hierarchy event and the continuation, so
                    // listeners and the callback see the container's updated order.
                    await SegmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(segmentContainer);

                    RaiseSegmentHierarchyChanged();

                    if (continuationCallback != null)
                        await continuationCallback(viewModel.Id);
                    
                });
            
            // Raised after Raise returns and outside the confirmation callback, so this domain
            // event is not gated by context.Confirmed.
            RaiseCreateNewSegmentEvent();
        }

        private static void RaiseCreateNewSegmentEvent()
        {
            DomainEvents.Raise(new SegmentCreatedAndAddedToHierarchyEvent());
        }

        private void RaiseSegmentHierarchyChanged()
        {
            // Published with a null payload; subscribers receive only the signal that the
            // hierarchy changed.
            EventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
        }
    }
}
