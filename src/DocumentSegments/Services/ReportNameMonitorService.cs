/*
 * Keeps the current document's title and the hierarchy root's name in step in both directions. A
 * root name change is copied to the document title. A report-variables change that includes a
 * report-name variable is sent to the hierarchy service as a change-root-name command for the
 * current document.
 */
using EnsureThat;
using Common.Events;
using MoreLinq;
using Services.Contracts.CurrentDocument;
using DocumentSegments.Events;
using DocumentSegments.Services.Hierarchy;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Services.Contracts.Events;
using System.Linq;
using Data;


namespace DocumentSegments.Services
{
  internal sealed class ReportNameMonitorService : 
    IHandles<RaSegmentHierarchyRootNameChangedEvent>, 
    IHandlesWithFilter<ReportVariablesChangedEvent>
  {
    private readonly ICurrentDocumentService    _currentDocumentService;
    private readonly IRaSegmentHierarchyService _segmentHierarchyService;

    public ReportNameMonitorService(ICurrentDocumentService currentDocumentService, IRaSegmentHierarchyService segmentHierarchyService)
    {
      Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
      Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();

      _currentDocumentService     = currentDocumentService;
      _segmentHierarchyService    = segmentHierarchyService;
    }

    public void Handle(RaSegmentHierarchyRootNameChangedEvent @event)
    {
      _currentDocumentService.CurrentDocument.Title = @event.RootName;
    }

    public void Handle(ReportVariablesChangedEvent @event)
    {
      // This relies on CanHandle having passed, since First throws when no ReportName variable
      // exists; when several exist, only the first one's value is used.
      var changeRootNameCommand = new ChangeRootNameCommand(_currentDocumentService.CurrentDocument.Id)
      {
        NewName = @event.Variables.First(v => v.VariableType == ReportVariableType.ReportName).Value
      };

      _segmentHierarchyService.Execute(changeRootNameCommand);
    }

    public bool CanHandle(ReportVariablesChangedEvent @event)
    {
      // The event is handled only when a document is open and the variables include a report name.
      return 
        _currentDocumentService.CurrentDocument != null && 
        @event.Variables.Any(v => v.VariableType == ReportVariableType.ReportName);
    }
  }
}
