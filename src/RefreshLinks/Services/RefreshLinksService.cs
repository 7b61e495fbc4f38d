/*
 * Compares a document with its template in five areas (document segments, custom secondary tags,
 * data connections, mapping tables and custom validation rules) and carries the template's changes
 * into the document. Each Detect method passes the document's items and then the template's items
 * to the change-detect service. It records how many items were added, updated or removed on a
 * status item, and wraps the result in an action item tagged with the area's action.
 * ApplyActionItemChanges then sends that action item to the service that synchronizes the area.
 * UpdateDocumentFromTemplate runs detect-then-apply for every area in turn. For data connections,
 * it also re-initializes the affected connections and raises a data-tags-changed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using RefreshLinks.Contracts.Services;
using RefreshLinks.Properties;
using IDataConnectionsService = global::Services.Contracts.IDataConnectionsService;
using DataTagsChangedEvent = global::Services.Events.DataTagsChangedEvent;
using Common.Events;

namespace RefreshLinks.Services
{
  
  internal sealed class RefreshLinksService : IRefreshLinksService
  {
    private readonly IVersionSynchronizationService _versionSynchronizationService;
    private readonly IRaSegmentHierarchyService _segmentHierarchyService;
    private readonly IDataConnectionsService _dataConnectionsService;
    private readonly IVersionChangeDetectService _versionChangeDetectService;

    /// <summary>
    /// Every dependency is required; Ensure throws for a null argument before any field is
    /// assigned.
    /// </summary>
    public RefreshLinksService(IVersionSynchronizationService versionSynchronizationService, IRaSegmentHierarchyService segmentHierarchyService, IDataConnectionsService dataConnectionsService, IVersionChangeDetectService versionChangeDetectService)
    {
      Ensure.That(versionSynchronizationService, "versionSynchronizationService").IsNotNull();
      Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();
      Ensure.That(dataConnectionsService, "dataConnectionsService").IsNotNull();
      Ensure.That(versionChangeDetectService, "versionChangeDetectService").IsNotNull();

      _versionSynchronizationService = versionSynchronizationService;
      _segmentHierarchyService = segmentHierarchyService;
      _dataConnectionsService = dataConnectionsService;
      _versionChangeDetectService = versionChangeDetectService;
    }

    /// <summary>
    /// Areas run in this fixed order, and each one is applied before the next is detected, so
    /// segments are already synchronized when secondary tags are compared. The status items made
    /// here are only used during detection; the caller gets the five action items back.
    /// </summary>
    public IReadOnlyCollection<RefreshLinksActionItem> UpdateDocumentFromTemplate(IRatDocument template, IRatDocument document)
    {
      return new[]
        {
          ApplyActionItemChanges(DetectDocumentSegmentsChanges, CreateDocumentSegmentsRefreshLinksStatusItem, template, document),
          ApplyActionItemChanges(DetectCustomSecondaryTagsChanges, CreateCustomSecondaryTagsRefreshLinksStatusItem, template, document),
          ApplyActionItemChanges(DetectDataConnectionsChanges, CreateDataConnectionsRefreshLinksStatusItem, template, document),
          ApplyActionItemChanges(DetectMappingTablesChanges, CreateMappingTablesRefreshLinksStatusItem, template, document),
          ApplyActionItemChanges(DetectCustomValidationRulesChanges, CreateCustomValidationRulesRefreshLinksStatusItem, template, document),
        };
    }

    /// <summary>
    /// Builds new status items on every call, in display order, which differs from the order
    /// UpdateDocumentFromTemplate processes the areas.
    /// </summary>
    public IReadOnlyCollection<RefreshLinksStatusItem> GetTemplateRefreshLinksStatusItems()
    {
      var statusItems = new List<RefreshLinksStatusItem>()
        {
          CreateDocumentSegmentsRefreshLinksStatusItem(),
          CreateDataConnectionsRefreshLinksStatusItem(),
          CreateMappingTablesRefreshLinksStatusItem(),
          CreateCustomSecondaryTagsRefreshLinksStatusItem(),
          CreateCustomValidationRulesRefreshLinksStatusItem()
        };

      return statusItems.AsReadOnly();
    }

    /// <summary>
    /// Puts an item into the in-progress state at 0%; UpdateStatusItemWithResult later moves it to
    /// Done at 100%.
    /// </summary>
    public void PrepareStatusItemToChangesDetecting(RefreshLinksStatusItem statusItem)
    {
      Ensure.That(statusItem, "statusItem").IsNotNull();

      statusItem.Status = RefreshLinksStatus.InProgress;
      statusItem.StatusMessage = Resources.ProcessStatusItemsProcessBusyMessage;
      statusItem.PercentageComplete = 0;
    }

    /// <summary>
    /// Segments are a hierarchy, so both trees are flattened before comparison.
    /// </summary>
    public RefreshLinksActionItem DetectDocumentSegmentsChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document)
    {
      Ensure.That(statusItem, "statusItem").IsNotNull();
      Ensure.That(template, "template").IsNotNull();
      Ensure.That(document, "document").IsNotNull();

      // The document's items go first and the template's second; every Detect method keeps this
      // argument order.
      var changeResult = _versionChangeDetectService.DetectChanges(GetAllSegmentItems(document), GetAllSegmentItems(template));

      UpdateStatusItemWithResult(statusItem, changeResult);

      return CreateRefreshLinksActionItem(RefreshLinksAction.UpdateDocumentSegments, changeResult);
    }

    public RefreshLinksActionItem DetectCustomSecondaryTagsChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document)
    {
      Ensure.That(statusItem, "statusItem").IsNotNull();
      Ensure.That(template, "template").IsNotNull();
      Ensure.That(document, "document").IsNotNull();

      var changeResult = _versionChangeDetectService.DetectChanges(document.TypedDomainItems.Items, template.TypedDomainItems.Items);

      UpdateStatusItemWithResult(statusItem, changeResult);

      return CreateRefreshLinksActionItem(RefreshLinksAction.UpdateCustomSecondaryTags, changeResult);
    }

    public RefreshLinksActionItem DetectDataConnectionsChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document)
    {
      Ensure.That(statusItem, "statusItem").IsNotNull();
      Ensure.That(template, "template").IsNotNull();
      Ensure.That(document, "document").IsNotNull();

      var changeResult = _versionChangeDetectService.DetectChanges(document.Connections.Items, template.Connections.Items);

      UpdateStatusItemWithResult(statusItem, changeResult);

      return CreateRefreshLinksActionItem(RefreshLinksAction.UpdateDataConnections, changeResult);
    }

    public RefreshLinksActionItem DetectMappingTablesChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document)
    {
      Ensure.That(statusItem, "statusItem").IsNotNull();
      Ensure.That(template, "template").IsNotNull();
      Ensure.That(document, "document").IsNotNull();

      var changeResult = _versionChangeDetectService.DetectChanges(document.MappingTables.Items, template.MappingTables.Items);

      UpdateStatusItemWithResult(statusItem, changeResult);

      return CreateRefreshLinksActionItem(RefreshLinksAction.UpdateMappings, changeResult);
    }

    public RefreshLinksActionItem DetectCustomValidationRulesChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document)
    {
      Ensure.That(statusItem, "statusItem").IsNotNull();
      Ensure.That(template, "template").IsNotNull();
      Ensure.That(document, "document").IsNotNull();

      var changeResult = _versionChangeDetectService.DetectChanges(document.CustomValidationRules.Items, template.CustomValidationRules.Items);

      UpdateStatusItemWithResult(statusItem, changeResult);

      return CreateRefreshLinksActionItem(RefreshLinksAction.UpdateCustomValidationRules, changeResult);
    }

    /// <summary>
    /// Unknown actions fall through and change nothing. There is no null check on actionItem, so a
    /// null one throws when its Action is read.
    /// </summary>
    public void ApplyActionItemChanges(RefreshLinksActionItem actionItem, IRatDocument template, IRatDocument document)
    {
      switch (actionItem.Action)
      {
        case RefreshLinksAction.UpdateDocumentSegments:
          // The segment command carries only the two ids, so the detected ChangeInfo is not passed
          // on and the segment service does its own synchronization of the whole hierarchy.
          _segmentHierarchyService.Execute(new SynchronizeDocumentSegmentsCommand(document.Id, template.Id));
          break;
        case RefreshLinksAction.UpdateCustomSecondaryTags:
          _versionSynchronizationService.SynchronizeTypedDomainMembers(template.Id, document.Id, actionItem.ChangeInfo);
          break;
        case RefreshLinksAction.UpdateCustomValidationRules:
          _versionSynchronizationService.SynchronizeCustomValidationRules(template.Id, document.Id, actionItem.ChangeInfo);
          break;
        case RefreshLinksAction.UpdateDataConnections:
          // Data connections need extra work after synchronization, so they go through a helper.
          UpdateDataConnections(actionItem, template, document);
          break;
        case RefreshLinksAction.UpdateMappings:
          _versionSynchronizationService.SynchronizeMappingTables(template.Id, document.Id, actionItem.ChangeInfo);
          break;
        default: //do nothing
          break;
      }
    }

    /// <summary>
    /// Overload used by UpdateDocumentFromTemplate that ties one area's detect function to the
    /// factory for its status item, then applies the result.
    /// </summary>
    RefreshLinksActionItem ApplyActionItemChanges(
      Func<RefreshLinksStatusItem, IRatDocument, IRatDocument, RefreshLinksActionItem> detectChangesFunc,
      Func<RefreshLinksStatusItem> createRefreshLinksStatusItemFunc,
      IRatDocument template, IRatDocument document)
    {
      // A new status item is created for each call, so this detection leaves the items returned by
      // GetTemplateRefreshLinksStatusItems unchanged.
      var actionItem = detectChangesFunc(createRefreshLinksStatusItemFunc(), template, document);

      ApplyActionItemChanges(actionItem, template, document);

      return actionItem;
    }

    private static RefreshLinksStatusItem CreateDocumentSegmentsRefreshLinksStatusItem()
    {
      return new RefreshLinksStatusItem(Resources.RefreshLinksStatusItemsDocumentSegments, RefreshLinksOperation.DocumentSegments);
    }

    private static RefreshLinksStatusItem CreateDataConnectionsRefreshLinksStatusItem()
    {
      return new RefreshLinksStatusItem(Resources.RefreshLinksStatusItemsDataConnections, RefreshLinksOperation.DataConnections);
    }

    private static RefreshLinksStatusItem CreateMappingTablesRefreshLinksStatusItem()
    {
      return new RefreshLinksStatusItem(Resources.RefreshLinksStatusItemsMappingTables, RefreshLinksOperation.Mappings);
    }

    private static RefreshLinksStatusItem CreateCustomSecondaryTagsRefreshLinksStatusItem()
    {
      return new RefreshLinksStatusItem(Resources.RefreshLinksStatusItemsCustomSecondaryTags, RefreshLinksOperation.CustomSecondaryTags);
    }

    private static RefreshLinksStatusItem CreateCustomValidationRulesRefreshLinksStatusItem()
    {
      return new RefreshLinksStatusItem(Resources.RefreshLinksStatusItemsCustomValidationRules, RefreshLinksOperation.CustomValidationRules);
    }

    /// <summary>
    /// Starts the walk at the root of the container's segment hierarchy, so the root itself is part
    /// of the result.
    /// </summary>
    private static IEnumerable<IVersionable> GetAllSegmentItems(IDocumentSegmentsContainer segmentsContainer)
    {
      return GetSegmentItems(segmentsContainer.DocumentSegments.SegmentHierarchy.Root);
    }

    /// <summary>
    /// Recursive post-order walk. A container yields its children's subtrees first, then itself;
    /// any other item yields only itself. For example, a root R with a leaf A and a container B
    /// holding C gives A, C, B, R. The sequence is built with LINQ, so the walk runs when it is
    /// enumerated.
    /// </summary>
    private static IEnumerable<IRaSegmentHierarchyItem> GetSegmentItems(IRaSegmentHierarchyItem item)
    {
      var container = item as IRaSegmentItemContainer;

      var result = item.Yield();

      return container?.Children.SelectMany(GetSegmentItems).Concat(result) ?? result;
    }

    private static void UpdateStatusItemWithResult(RefreshLinksStatusItem statusItem, VersionChangeResult result)
    {
      // The count is the sum of all three change lists; for example, 2 added, 1 updated and 0
      // removed gives 3, which is formatted into the changes-found message. A count of 0 uses the
      // no-changes text instead.
      statusItem.ChangesFound = result.AddedItems.Count + result.UpdatedItems.Count + result.RemovedItems.Count;
      statusItem.StatusMessage = statusItem.ChangesFound > 0 ? string.Format(Resources.ProcessDataAdaptorsValuesChangesFoundString, statusItem.ChangesFound) : Resources.NoChangesFoundString;
      statusItem.PercentageComplete = 100;
      statusItem.Status = RefreshLinksStatus.Done;
    }

    private static RefreshLinksActionItem CreateRefreshLinksActionItem(RefreshLinksAction action, VersionChangeResult result)
    {
      return new RefreshLinksActionItem
        {
          Action = action,
          ChangeInfo = result
        };
    }

    /// <summary>
    /// The document's connections are synchronized before any re-initialization.
    /// </summary>
    private void UpdateDataConnections(RefreshLinksActionItem actionItem, IRatDocument template, IRatDocument document)
    {
      _versionSynchronizationService.SynchronizeDataConnections(template.Id, document.Id, actionItem.ChangeInfo);
      // Only added and updated connections are re-initialized, because removed ones no longer need
      // setup; each id is the item's ToString value.
      var connectionIds = actionItem.ChangeInfo.AddedItems.Concat(actionItem.ChangeInfo.UpdatedItems).Select(c => c.ToString());
      ReInitializeConnections(document, connectionIds);
    }

    private void ReInitializeConnections(IRatDocument document, IEnumerable<string> connectionIds)
    {
      _dataConnectionsService.ReInitializeConnections(document, connectionIds);
      // The event is raised after re-initialization even when the id list is empty, which signals
      // that data tags may have changed.
      DomainEvents.Raise(new DataTagsChangedEvent());
    }
  }
}
