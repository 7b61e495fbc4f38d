/*
 * Refreshes the tagged state of the tree view models whose ids come with a refresh request,
 * looking each one up in the segment hierarchy tree.
 */
using Common.Events;
using DocumentSegments.Contracts.Events;
using DocumentSegments.ViewModels;
using EnsureThat;
using System;


namespace DocumentSegments.Services
{
  internal sealed class SegmentItemTaggedStateMonitor : 
    IHandles<RefreshSegmentItemTaggedStateRequestedEvent>
  {
    private readonly IRaSegmentHierarchyTreeViewModel _raSegmentHierarchyTreeViewModel;

    public SegmentItemTaggedStateMonitor(IRaSegmentHierarchyTreeViewModel raSegmentHierarchyTreeViewModel)
    {
      Ensure.That(raSegmentHierarchyTreeViewModel, nameof(raSegmentHierarchyTreeViewModel)).IsNotNull();

      _raSegmentHierarchyTreeViewModel = raSegmentHierarchyTreeViewModel;
    }

    public void Handle(RefreshSegmentItemTaggedStateRequestedEvent @event)
    {
      foreach (var segmentItemId in @event.SegmentItemIds)
      {
        var segmentItemViewModel = FindSegmentItemViewModel(segmentItemId);
        segmentItemViewModel.RefreshTaggedState();
      }
    }

    private IRaSegmentItemViewModel FindSegmentItemViewModel(Guid segmentItemId)
    {
      // The direct cast throws InvalidCastException if the found item is not a segment item view
      // model, and a null result makes the refresh call in Handle throw, so every id must resolve
      // in the tree.
      return (IRaSegmentItemViewModel)_raSegmentHierarchyTreeViewModel.Find(segmentItemId);
    }
  }
}
