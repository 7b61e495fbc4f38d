/*
 * Moves a segment item under a new parent in the current document's segment hierarchy.
 * DoMoveSegmentItem notes the item's parent, runs the hierarchy service's move off the calling
 * thread with the document id, item id, new parent id and the item's current Order and Name, then
 * raises a domain drop event and publishes the Prism hierarchy-changed event. Once the busy flag
 * is cleared it refreshes item order in the new container first, then in the old one.
 */
using System;
using System.Threading.Tasks;
using Common.Commands;
using Common.Events;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Events;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.ViewModels.CommandPayloads;
using EnsureThat;
using Prism.Events;

namespace DocumentSegments.ViewModels.Commands
{
    internal sealed class MoveSegmentItemCommand : BusyIndicativeCommand<MoveSegmentItemCommandPayload>, IMoveSegmentItemCommand
    {
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaCurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentItemOrderUpdateService _segmentItemOrderUpdateService;
        private readonly IEventAggregator _eventAggregator;

        public MoveSegmentItemCommand(IRaSegmentHierarchyService segmentHierarchyService,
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

            // Registers DoMoveSegmentItem as the execute delegate; no can-execute predicate is
            // supplied.
            InitializeAsyncDelegates(DoMoveSegmentItem);
        }

        private async Task DoMoveSegmentItem(MoveSegmentItemCommandPayload payload)
        {
            _busyIndicator.IsBusy = true;
            // Captured before the service call so the container the item left is known for the
            // reorder step at the end.
            IRaSegmentItemContainerViewModel oldParent = payload.SegmentItem.Parent;

            try
            {
                // The service command is fully qualified because, inside this class, the simple
                // name MoveSegmentItemCommand resolves to this class itself; Task.Run keeps the
                // synchronous Execute off the calling thread.
                await Task.Run(
                    () => _segmentHierarchyService.Execute(
                        new DocumentSegments.Services.Hierarchy.CommandsAndQueries.MoveSegmentItemCommand(
                            _currentDocumentService.CurrentDocument.Id,
                            payload.SegmentItem.Id,
                            payload.NewParent.Id,
                            payload.SegmentItem.Order,
                            payload.SegmentItem.Name)));

                // Reached only if Execute returns normally; if it throws, the finally clears the
                // busy flag and the exception propagates, so neither event nor reorder happens.
                RaiseSegmentItemDropped(payload.SegmentItem.Id);
                RaiseSegmentHierarchyChanged();
            }
            finally
            {
                // The flag is cleared before the reorders, so those two awaits run without the
                // busy indicator.
                _busyIndicator.IsBusy = false;
            }

            // Awaited one after the other: the new container is reordered before the old one.
            await _segmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(payload.NewParent);
            await _segmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(oldParent);
        }

        private void RaiseSegmentHierarchyChanged()
        {
            // The hierarchy-changed event carries no payload.
            _eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
        }

        private static void RaiseSegmentItemDropped(Guid segmentItemId)
        {
            DomainEvents.Raise(new SegmentItemDroppedEvent(segmentItemId));
        }
    }
}
