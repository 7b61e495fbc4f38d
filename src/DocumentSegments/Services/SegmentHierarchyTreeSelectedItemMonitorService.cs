/*
 * Reacts to a change of the selected item in the segment hierarchy tree. The current content
 * follows the selection only when the new item is a segment view model, while the current
 * hierarchy item id follows every selection. The text tags are synchronized last.
 */
using EnsureThat;
using Common.Events;
using DocumentSegments.Events;
using DocumentSegments.ViewModels;
using Services.Tagging;

namespace DocumentSegments.Services
{
  internal sealed class SegmentHierarchyTreeSelectedItemMonitorService : IHandles<SegmentHierarchyTreeSelectedItemChangedEvent>
  {
    private readonly IRaCurrentDocumentService      _currentDocumentService;
    private readonly ISegmentTagsSynchronizationService _segmentTagsSynchronizationService;

    public SegmentHierarchyTreeSelectedItemMonitorService(IRaCurrentDocumentService currentDocumentService, ISegmentTagsSynchronizationService segmentTagsSynchronizationService)
    {
      Ensure.That(currentDocumentService, nameof (currentDocumentService)).IsNotNull();
      Ensure.That(segmentTagsSynchronizationService, nameof (segmentTagsSynchronizationService)).IsNotNull();

      _currentDocumentService             = currentDocumentService;
      _segmentTagsSynchronizationService  = segmentTagsSynchronizationService;
    }

    public void Handle(SegmentHierarchyTreeSelectedItemChangedEvent @event)
    {
      if (@event.NewSelectedItem is IRaSegmentViewModel)
        _currentDocumentService.SetCurrentContent(@event.NewSelectedItem.Id);

      // This runs after the content switch, so tag synchronization sees both the content and the
      // hierarchy item already updated.
      _currentDocumentService.SetCurrentHierarchyItemId(@event.NewSelectedItem.Id);
      _segmentTagsSynchronizationService.SynchronizeTextTags();
    }
  }
}
