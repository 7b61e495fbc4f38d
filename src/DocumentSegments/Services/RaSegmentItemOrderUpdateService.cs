/*
 * Refreshes the Order of each child view model of a container from the segment hierarchy of the
 * current document. A busy indicator has to be supplied through SetBusyIndicator before the update
 * runs. The indicator is raised for the whole loop and lowered in finally, even when a query
 * throws. Each child's order is looked up one at a time off the calling thread and written back
 * with change tracking paused.
 */
using Common;
using Common.Interfaces;
using EnsureThat;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.Handlers;
using DocumentSegments.ViewModels;
using System.Linq;
using MoreLinq;
using System.Threading.Tasks;
using System;

namespace DocumentSegments.Services
{
  internal sealed class RaSegmentItemOrderUpdateService : IRaSegmentItemOrderUpdateService
  {
    private readonly IRaSegmentHierarchyService _segmentHierarchyService;
    private IBusyIndicative _busyIndicator;
    private readonly IRaCurrentDocumentService _currentDocumentService;

    public RaSegmentItemOrderUpdateService(IRaSegmentHierarchyService segmentHierarchyService, IRaCurrentDocumentService currentDocumentService)
    {
      Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
      Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

      _segmentHierarchyService = segmentHierarchyService;
      _currentDocumentService = currentDocumentService;
    }

    public async Task UpdateContainerItemsOrderAsync(IRaSegmentItemContainerViewModel container)
    {
      Ensure.That(container, nameof(container)).IsNotNull();
      // Calling the update before SetBusyIndicator fails here, before any item is touched.
      if (_busyIndicator == null)
      {
        throw new InvalidOperationException("Busy indicator was not set.");
      }

      _busyIndicator.IsBusy = true;
      try
      {
        // ToList takes a snapshot of the children, so the loop does not iterate the live
        // collection across the awaits.
        foreach (var segmentItem in container.Children.ToList())
        {
          Guid segmentItemId = segmentItem.Id;

          var newOrder = await Task.Run(() =>
            _segmentHierarchyService.Execute(new FindSegmentHierarchyItemQuery(_currentDocumentService.CurrentDocument.Id, segmentItemId)));

          // Tracking is stopped only for the assignment of the order read from the hierarchy and
          // is started again right after it.
          segmentItem.StopChangeTracking();
          segmentItem.Order = newOrder.Order;
          segmentItem.StartChangeTracking();
        }
      }
      finally
      {
        _busyIndicator.IsBusy = false;
      }
    }

    public void SetBusyIndicator(IBusyIndicative busyIndicator)
    {
      Ensure.That(busyIndicator, nameof(busyIndicator)).IsNotNull();

      _busyIndicator = busyIndicator;
    }
  }
}
