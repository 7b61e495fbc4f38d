/*
 * Removes the item selected in the segment tree from the current document once the user confirms.
 * The execute path raises the shared main busy state, asks for confirmation, then moves the
 * selection on, runs the removal service off the calling thread, takes the item out of its
 * parent's Children, publishes the hierarchy-changed event and reorders the remaining siblings.
 * Because the busy state is lowered in a finally, a declined prompt or a failed removal still
 * restores it. Can-execute depends on editor mode and on what the tree's selector allows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common.Commands;
using DocumentSegments.Events;
using DocumentSegments.Properties;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Prism.Events;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels.Commands
{
    internal sealed class RemoveSelectedSegmentItemCommand : AsyncRelayCommand, IRemoveSelectedSegmentItemCommand
    {
        private readonly IRaSegmentHierarchyTreeViewModel _treeViewModel;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaCurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentItemOrderUpdateService _segmentItemOrderUpdateService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageService _messageService;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly IBusyService _busyService;

        public RemoveSelectedSegmentItemCommand(IRaSegmentHierarchyTreeViewModel treeViewModel,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService currentDocumentService,
            IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService,
            IEventAggregator eventAggregator,
            IMessageService messageService,
            IDocumentEditorState documentEditorState,
            IBusyService busyService)
        {
            Ensure.That(treeViewModel, nameof(treeViewModel)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(segmentItemOrderUpdateService, nameof(segmentItemOrderUpdateService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();

            _treeViewModel = treeViewModel;
            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;
            _segmentItemOrderUpdateService = segmentItemOrderUpdateService;
            _eventAggregator = eventAggregator;
            _messageService = messageService;
            _documentEditorState = documentEditorState;
            _busyService = busyService;

            // Pairs the execute delegate with CanRemoveSelectedSegmentItem as its can-execute
            // predicate.
            InitializeAsyncDelegates(
                DoRemoveSelectedSegmentItem,
                CanRemoveSelectedSegmentItem);
        }

        private async Task DoRemoveSelectedSegmentItem()
        {
            // A direct cast, not as: a selected item of another type throws here, before the busy
            // state is raised.
            IRaSegmentItemViewModel selectedSegmentItem = (IRaSegmentItemViewModel)_treeViewModel.SegmentItemSelector.SelectedItem;

            // Raised before the confirmation dialog, so the application stays busy while the user
            // is prompted.
            IncreaseBusinessMainBusyState();
            try
            {
                // A declined prompt skips removal; the finally still lowers the busy state.
                if (ApproveRemoving(selectedSegmentItem))
                {
                    await RemoveSelectedSegmentItem(selectedSegmentItem);
                }
            }
            finally
            {
                DecreaseBusinessMainBusyState();
            }
        }

        private bool ApproveRemoving(IRaSegmentItemViewModel segmentItem)
        {
            // Segments always get the segment prompt; any other item is removed without asking
            // only if it is an empty folder, otherwise the folder prompt is shown. For example, a
            // folder with three children shows the folder warning, while a folder with none is
            // approved at once because the || short-circuits before the prompt.
            return SegmentItemIsSegment(segmentItem) ?
                ApproveSegmentRemoving(segmentItem) :
                SegmentItemIsEmptyFolder(segmentItem) || ApproveFolderRemoving(segmentItem);
        }

        private bool ApproveFolderRemoving(IRaSegmentItemViewModel segmentItem)
        {
            // The item name is formatted into the resource message; only OK counts as approval,
            // any other result declines.
            MessageBoxResult messageBoxResult = _messageService.ShowWarningQuestion(
                string.Format(Resources.RemoveSelectedSegmentItemCommandApproveFolderRemovingMessage, segmentItem.Name),
                Resources.RemoveSelectedSegmentItemCommandApproveFolderRemovingMessageCaption);

            return messageBoxResult == MessageBoxResult.OK;
        }

        private bool SegmentItemIsEmptyFolder(IRaSegmentItemViewModel segmentItem)
        {
            // Items that are not folders fail the pattern match and so are never treated as empty
            // folders.
            return segmentItem is IRaSegmentFolderViewModel segmentFolder &&
                !segmentFolder.Children.Any();
        }

        private bool ApproveSegmentRemoving(IRaSegmentItemViewModel segmentItem)
        {
            MessageBoxResult messageBoxResult = _messageService.ShowWarningQuestion(
                string.Format(Resources.RemoveSelectedSegmentItemCommandApproveSegmentRemovingMessage, segmentItem.Name),
                Resources.RemoveSelectedSegmentItemCommandApproveSegmentRemovingMessageCaption);

            return messageBoxResult == MessageBoxResult.OK;
        }

        private bool SegmentItemIsSegment(IRaSegmentItemViewModel segmentItem)
        {
            return segmentItem is IRaSegmentViewModel;
        }

        private async Task RemoveSelectedSegmentItem(IRaSegmentItemViewModel segmentItem)
        {
            // Selection moves on first, while the item is still in its parent's Children.
            SelectNextSegment();
            await Task.Run(
                () => _segmentHierarchyService.Execute(
                    new RemoveSegmentItemCommand(
                        _currentDocumentService.CurrentDocument.Id,
                        segmentItem.Id)));

            // The local tree is changed only after Execute returns; if it throws, the item stays
            // in the tree and no event is published.
            segmentItem.Parent.Children.Remove(segmentItem);

            RaiseSegmentHierarchyChanged();
            // Reorders the former siblings in the container the item was taken from.
            await _segmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(segmentItem.Parent);
        }

        /// <summary>
        /// Removal is offered only in the editable mode, and only when the selector allows
        /// removing the selected segment or folder.
        /// </summary>
        private bool CanRemoveSelectedSegmentItem()
        {
            // The && short-circuits, so outside Editable mode the selector is not queried at all.
            return _documentEditorState.EditorMode == DocumentEditorMode.Editable &&
                (_treeViewModel.SegmentItemSelector.CanRemoveSelectedSegment() 
                || _treeViewModel.SegmentItemSelector.CanRemoveSelectedFolder());
        }

        private void SelectNextSegment()
        {
            _treeViewModel.SegmentItemSelector.SelectNextSegment();
        }

        private void RaiseSegmentHierarchyChanged()
        {
            _eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
        }
        
        /// <summary>
        /// Both helpers look up the same MainBusyState key, so every increase here must be matched
        /// by one decrease.
        /// </summary>
        private void IncreaseBusinessMainBusyState()
        {
            BusyState busyState = _busyService.GetBusyState("MainBusyState");
            busyState.IncreaseBusiness();
        }

        private void DecreaseBusinessMainBusyState()
        {
            BusyState busyState = _busyService.GetBusyState("MainBusyState");
            busyState.DecreaseBusiness();
        }
    }
}
