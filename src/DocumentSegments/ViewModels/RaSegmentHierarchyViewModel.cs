/*
 * Acts as the top-level view model of the segment hierarchy panel. It exposes the tree, the
 * segment and folder commands, and the editor state to the view. At construction it connects the
 * commands to two shared dialog requests and to itself as the busy indicator. After that it reacts
 * to document, template-sync, root-rename and split events, either by refreshing the tree or by
 * running the matching command.
 */
using Common.Events;
using Data.Events;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Services;
using EnsureThat;
using Prism.Events;
using Common;
using Common.Interaction;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using DocumentSegments.ViewModels.Commands;
using Prism.Interactivity.InteractionRequest;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal sealed class RaSegmentHierarchyViewModel : ViewModel, IRaSegmentHierarchyViewModel, IBusyIndicative, IHandlesOnUIContext<CurrentDocumentChangedEvent>, IHandlesOnUIContext<SegmentHierarchySynchronizedWithTemplateEvent>, IDocumentEditorStateAware
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// One request instance is shared by every command that opens the segment dialog: create,
        /// add from Word, edit and split. All of them raise the interaction through this one
        /// property.
        /// </summary>
        public IAsyncInteractionRequest<Confirmation> EditOrCreateNewSegmentRequest { get; } = new AsyncInteractionRequest<Confirmation>();
        /// <summary>
        /// This request is shared by the create-folder command and the edit command.
        /// </summary>
        public IAsyncInteractionRequest<Confirmation> EditOrCreateNewFolderRequest { get; } = new AsyncInteractionRequest<Confirmation>();

        /// <summary>
        /// All dependencies are required and come in through the constructor, and every one is
        /// checked before any is stored. A null argument makes EnsureThat throw
        /// ArgumentNullException, so the object is never left half-built.
        /// </summary>
        public RaSegmentHierarchyViewModel(IRaSegmentHierarchyTreeViewModel treeViewModel,
            IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService,
            ICreateNewSegmentCommand createNewSegmentCommand,
            IAddNewSegmentFromWordCommand addNewSegmentFromWordCommand,
            ICreateNewFolderCommand createNewFolderCommand,
            IMoveSegmentItemCommand moveSegmentItemCommand,
            IRemoveSelectedSegmentItemCommand removeSelectedItemCommand,
            IReorderSegmentItemCommand reorderSegmentItemCommand,
            IEditSelectedSegmentItemCommand editSelectedItemCommand,
            IPrintCurrentSegmentCommand printCurrentSegmentCommand,
            ISplitSegmentCommand splitSegmentCommand,
            IUpdateRootNameCommand updateRootNameCommand,
            IEventAggregator eventAggregator, IDocumentEditorState documentEditorState)
        {
            Ensure.That(treeViewModel, "treeViewModel").IsNotNull();
            Ensure.That(segmentItemOrderUpdateService, "segmentItemOrderUpdateService").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(createNewSegmentCommand, "createNewSegmentCommand").IsNotNull();
            Ensure.That(addNewSegmentFromWordCommand, "addNewSegmentFromWordCommand").IsNotNull();
            Ensure.That(createNewFolderCommand, "createNewFolderCommand").IsNotNull();
            Ensure.That(moveSegmentItemCommand, "moveSegmentItemCommand").IsNotNull();
            Ensure.That(removeSelectedItemCommand, "removeSelectedItemCommand").IsNotNull();
            Ensure.That(reorderSegmentItemCommand, "reorderSegmentItemCommand").IsNotNull();
            Ensure.That(editSelectedItemCommand, "editSelectedItemCommand").IsNotNull();
            Ensure.That(printCurrentSegmentCommand, "printCurrentSegmentCommand").IsNotNull();
            Ensure.That(splitSegmentCommand, "splitSegmentCommand").IsNotNull();
            Ensure.That(updateRootNameCommand, "updateRootNameCommand").IsNotNull();
            
            _eventAggregator = eventAggregator;

            // Every command property must be assigned before InitializeCommandsAndRequests runs,
            // because that method reads these properties. Calling it earlier would dereference
            // null.
            Tree = treeViewModel;      
            CreateNewSegmentCommand = createNewSegmentCommand;
            AddNewSegmentFromWordCommand = addNewSegmentFromWordCommand;
            CreateNewFolderCommand = createNewFolderCommand;
            MoveSegmentItemCommand = moveSegmentItemCommand;
            RemoveSelectedItemCommand = removeSelectedItemCommand;
            ReorderSegmentItemCommand = reorderSegmentItemCommand;
            EditSelectedItemCommand = editSelectedItemCommand;
            PrintCurrentSegmentCommand = printCurrentSegmentCommand;
            SplitSegmentCommand = splitSegmentCommand;
            UpdateRootNameCommand = updateRootNameCommand;
            DocumentEditorState = documentEditorState;

            // The order-update service reports its busy state through this view model, which acts
            // as its IBusyIndicative. The move, reorder, edit, split and root-name commands do the
            // same.
            segmentItemOrderUpdateService.SetBusyIndicator(this);

            InitializeCommandsAndRequests();
            AttachHandlers();
        }

        /// <summary>
        /// Five commands receive this view model as their busy indicator: move, reorder, edit,
        /// split and update-root-name. The create, add-from-Word, create-folder, remove and print
        /// commands receive none.
        /// </summary>
        private void InitializeCommandsAndRequests()
        {
            MoveSegmentItemCommand.SetBusyIndicator(this);
            ReorderSegmentItemCommand.SetBusyIndicator(this);
            EditSelectedItemCommand.SetBusyIndicator(this);
            SplitSegmentCommand.SetBusyIndicator(this);
            UpdateRootNameCommand.SetBusyIndicator(this);

            CreateNewSegmentCommand.SetInteractionRequest(EditOrCreateNewSegmentRequest);
            AddNewSegmentFromWordCommand.SetInteractionRequest(EditOrCreateNewSegmentRequest);
            CreateNewFolderCommand.SetInteractionRequest(EditOrCreateNewFolderRequest);
            // The edit command is the only one given both requests, one for the segment dialog and
            // one for the folder dialog.
            EditSelectedItemCommand.SetInteractionRequests(
                 EditOrCreateNewSegmentRequest, 
                 EditOrCreateNewFolderRequest);
            SplitSegmentCommand.SetInteractionRequest(EditOrCreateNewSegmentRequest);
        }
        /// <summary>
        /// Both subscriptions use Prism's default Subscribe, which calls the handler on the thread
        /// that publishes the event.
        /// </summary>
        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<SegmentHierarchyRootNameChangedEvent>().Subscribe(OnRootNameChanged);
            _eventAggregator.GetEvent<SegmentSplitRequestedEvent>().Subscribe(OnCurrentSegmentSplitRequested);
        }

        public ICreateNewSegmentCommand CreateNewSegmentCommand { get; }
        public IAddNewSegmentFromWordCommand AddNewSegmentFromWordCommand { get; }
        public ICreateNewFolderCommand CreateNewFolderCommand { get; }
        public IMoveSegmentItemCommand MoveSegmentItemCommand { get; }
        public IRemoveSelectedSegmentItemCommand RemoveSelectedItemCommand { get; }
        public IReorderSegmentItemCommand ReorderSegmentItemCommand { get; }
        public IEditSelectedSegmentItemCommand EditSelectedItemCommand { get; }
        public IPrintCurrentSegmentCommand PrintCurrentSegmentCommand { get; }
        public ISplitSegmentCommand SplitSegmentCommand { get; }
        public IUpdateRootNameCommand UpdateRootNameCommand { get; }

        /// <summary>
        /// Both document-change and template-sync events are handled in the same way: the whole
        /// tree is refreshed.
        /// </summary>
        public void Handle(CurrentDocumentChangedEvent e)
        {
            Tree.Refresh();
        }
        public void Handle(SegmentHierarchySynchronizedWithTemplateEvent e)
        {    
            Tree.Refresh();
            
        }

        /// <summary>
        /// The new name in the payload is not used; the command is run without arguments. Because
        /// the handler is async void, the publisher's call returns before the command finishes.
        /// </summary>
        private async void OnRootNameChanged(string newName)
        {
            await UpdateRootNameCommand.ExecuteAsync();
        }

        /// <summary>
        /// The split payload is handed unchanged to the synchronous Execute of the split command.
        /// </summary>
        private void OnCurrentSegmentSplitRequested(SegmentSplitRequestedEventPayload payload)
        {
            SplitSegmentCommand.Execute(payload);
        }

        public IRaSegmentHierarchyTreeViewModel Tree { get; }

        public IDocumentEditorState DocumentEditorState { get; }
    }
}
