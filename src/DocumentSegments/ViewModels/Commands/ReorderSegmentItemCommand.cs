/*
 * Persists a new position for a segment item inside its current container. DoReorderSegmentItem
 * sends the hierarchy service a change-order command built from the document id, the item id and
 * the Order already set on the view model, off the calling thread, then raises the drop domain
 * event and publishes the hierarchy-changed event. After clearing the busy flag it refreshes item
 * order in the item's parent only. Can-execute only requires a non-null item.
 */
using System;
using System.Threading.Tasks;
using Common.Commands;
using Common.Events;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Events;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Prism.Events;

namespace DocumentSegments.ViewModels.Commands
{
    internal sealed class ReorderSegmentItemCommand : BusyIndicativeCommand<IRaSegmentItemViewModel>, IReorderSegmentItemCommand
    {
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaSegmentItemOrderUpdateService _segmentItemOrderUpdateService;
        private readonly IRaCurrentDocumentService _currentDocumentService;
        private readonly IEventAggregator _eventAggregator;

        public ReorderSegmentItemCommand(IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService currentDocumentService,
            IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService,
            IEventAggregator eventAggregator)
        {
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(segmentItemOrderUpdateService, nameof(segmentItemOrderUpdateService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;
            _segmentItemOrderUpdateService = segmentItemOrderUpdateService;
            _eventAggregator = eventAggregator;

            // Registers both the execute delegate and CanReorderSegmentItem as its can-execute
            // predicate.
            InitializeAsyncDelegates(DoReorderSegmentItem, CanReorderSegmentItem);
        }
        
        private async Task DoReorderSegmentItem(IRaSegmentItemViewModel segmentItem)
        {
            _busyIndicator.IsBusy = true;

            try
            {
                // The Order value is sent as the view model holds it; this command does not
                // compute or validate the new position.
                await Task.Run(
                    () => _segmentHierarchyService.Execute(
                        new ChangeSegmentItemOrderCommand(
                            _currentDocumentService.CurrentDocument.Id,
                            segmentItem.Id,
                            segmentItem.Order)));

                // Events are raised only when Execute returns; an exception skips them and the
                // reorder, after the finally clears the busy flag.
                RaiseSegmentItemDropped(segmentItem.Id);
                RaiseSegmentHierarchyChanged();
            }
            finally
            {
                _busyIndicator.IsBusy = false;
            }
            
            // Only the parent container is refreshed, since the item stays in the same container.
            await _segmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(segmentItem.Parent);
        }

        private bool CanReorderSegmentItem(IRaSegmentItemViewModel segmentItem)
        {
            // A null parameter disables the command; editor mode is not checked here.
            return segmentItem != null;
        }

        private void RaiseSegmentHierarchyChanged()
        {
            _eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
        }

        private void RaiseSegmentItemDropped(Guid segmentItemId)
        {
            DomainEvents.Raise(new SegmentItemDroppedEvent(segmentItemId));
        }
    }
}
