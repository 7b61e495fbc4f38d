/*
 * Splits a segment in two. It first asks the user to create a new segment in the same container
 * through the base class's dialog flow. Once that is confirmed, it splits the original segment's
 * content with the new segment at the requested position and places the new segment directly after
 * the original. The parameter must be a SegmentSplitRequestedEventPayload. The split runs off the
 * UI thread while the busy indicator is shown, then publishes content, order, anchor and tag
 * change notifications.
 */
using System;
using System.Threading.Tasks;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Events;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using global::Data.Events;
using global::Services.Contracts.Events;
using Prism.Events;
using Prism.Logging;

namespace DocumentSegments.ViewModels.Commands
{
    // Note: This command class is asynchronous, but self-contained.

    internal sealed class SplitSegmentCommand : CreateNewSegmentCommandBase, ISplitSegmentCommand
    {
        private readonly Services.IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaCurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentContentService _segmentContentService;
        private readonly ILoggerFacade _logger;

        public SplitSegmentCommand(Services.IRaSegmentHierarchyService segmentHierarchyService, IRaCurrentDocumentService currentDocumentService,
            IRaSegmentContentService segmentContentService, IRaSegmentHierarchyTreeViewModel treeViewModel, IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService,
            IEventAggregator eventAggregator, Func<IRaSegmentItemContainerViewModel, ICreateNewSegmentDialogViewModel> createNewSegmentDialogViewModelFactory,
            ILoggerFacade logger)
            : base(treeViewModel, segmentItemOrderUpdateService, eventAggregator, createNewSegmentDialogViewModelFactory)
        {
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(segmentContentService, nameof(segmentContentService)).IsNotNull();

            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;
            _segmentContentService = segmentContentService;
            _logger = logger;

            InitializeDelegates(DoSplitSegment, CanSplitSegment);
        }

        private void DoSplitSegment(object parameter)
        {
            var payload = (SegmentSplitRequestedEventPayload)parameter;

            // An id that finds nothing, or finds an item that is not a segment item, makes the
            // command return silently without opening the dialog.
            var treeViewItem = TreeViewModel.TryFind(payload.SegmentId);

            var segmentViewModel = treeViewItem as IRaSegmentItemViewModel;
            if (segmentViewModel == null)
                return;

            // The new segment goes into the original's parent container. The lambda captures the
            // payload and the view model so the split can run later, when the dialog is confirmed
            // and the base flow passes in the new segment's id.
            CreateNewSegment(segmentViewModel.Parent, continuationCallback: nsi => SplitContent(payload, segmentViewModel, nsi));
        }

        private async Task SplitContent(SegmentSplitRequestedEventPayload payload, IRaSegmentItemViewModel segmentViewModel, Guid newSegmentId)
        {
            _busyIndicator.IsBusy = true;

            try
            {
                await Task.Run(() => _segmentContentService.SplitContent(payload.SegmentId, newSegmentId, payload.SplitPosition));

                EventAggregator.GetEvent<SegmentContentChangedEvent>().Publish(payload.SegmentId);

                // Example: if the original segment has Order 3, the new segment is moved to Order
                // 4, directly after it. This runs after the base flow has already reordered the
                // container once.
                await Task.Run(() => _segmentHierarchyService.Execute(new ChangeSegmentItemOrderCommand(_currentDocumentService.CurrentDocument.Id, newSegmentId, segmentViewModel.Order + 1)));

                // Reorders the parent again so the view reflects the position set by the hierarchy
                // command.
                await SegmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(segmentViewModel.Parent);

                DomainEvents.Raise(new AnchorsCollectionChangedEvent());
                DomainEvents.Raise(new TagsCollectionChangedEvent());
            }
            finally
            {
                _busyIndicator.IsBusy = false;
            }

            // Logged only when the split succeeds; an exception skips this line once the finally
            // block has reset the busy indicator.
            _logger.Info($"Segment {segmentViewModel.Name} splitted.");
        }

        private static bool CanSplitSegment(object parameter)
        {
            // Only the parameter's type is checked here; whether the segment exists is decided in
            // DoSplitSegment.
            return parameter is SegmentSplitRequestedEventPayload;
        }
    }
}
