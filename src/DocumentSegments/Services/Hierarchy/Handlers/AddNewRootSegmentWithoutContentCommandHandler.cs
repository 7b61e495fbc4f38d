/*
 * Adds a new top-level segment with no content under a document's hierarchy root. For Word-import,
 * XBRL-tagging-only commands it also adds a hidden section beside that segment. Execute fetches
 * the root through the root query and picks the name: the fixed "Imported" for imports, otherwise
 * a suggestion from the default-name query. It then builds the segment with a fresh timestamp and
 * appends it to the root's children, and LinkItems gives each appended item the next order number.
 */
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Common;
using Data.DocumentSegments;
using EnsureThat;
using Common.ServiceInfrastructure;
using System.Linq;
using Services.Contracts.Versioning;
using System;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
  internal sealed class AddNewRootSegmentWithoutContentCommandHandler : IAddNewRootSegmentWithoutContentCommandHandler
  {
    private readonly IGetRootQueryHandler       _getRootQueryHandler;
    private readonly ISuggestDefaultNameQueryHandler _suggestDefaultNameQueryHandler;
    private readonly ITimeStampGenerator        _timeStampGenerator;

    public AddNewRootSegmentWithoutContentCommandHandler(
      IGetRootQueryHandler getRootQueryHandler, 
      ISuggestDefaultNameQueryHandler suggestDefaultNameQueryHandler, 
      ITimeStampGenerator timeStampGenerator)
    {
      Ensure.That(getRootQueryHandler, nameof(getRootQueryHandler)).IsNotNull();
      Ensure.That(suggestDefaultNameQueryHandler, nameof(suggestDefaultNameQueryHandler)).IsNotNull();
      Ensure.That(timeStampGenerator, nameof(timeStampGenerator)).IsNotNull();

      _getRootQueryHandler        = getRootQueryHandler;
      _suggestDefaultNameQueryHandler  = suggestDefaultNameQueryHandler;
      _timeStampGenerator         = timeStampGenerator;
    }

    public void Execute(AddNewRootSegmentWithoutContentCommand command)
    {
      Ensure.That(command, nameof(command)).IsNotNull();      

      IRaSegmentHierarchyRoot root = GetRoot(command.DocumentId);
      // Import commands skip the default-name query; every other command asks it for a name for a
      // Segment-type child of the root.
      string defaultName = command.IsFromWordDocumentAndXBRLTaggingOnly ? 
        "Imported" : 
        GetDefaultName(command.DocumentId, root);

      var segment = CreateSegment(command, defaultName);
      LinkItems(segment, root);

      // Only import commands get the hidden section, and it is linked after the main segment, so
      // on an empty root the segment gets order 0 and the hidden section gets order 1.
      if (!command.IsFromWordDocumentAndXBRLTaggingOnly)
        return;

      var hiddenSegment = CreateHiddenSegment(command);
      LinkItems(hiddenSegment, root);
    }

    private IRaSegmentHierarchyRoot GetRoot(Guid documentId)
    {
      var queryParams = new GetRootQuery(documentId);
      return _getRootQueryHandler.Execute(queryParams);
    }

    private string GetDefaultName(Guid documentId, IIdentity parent)
    {
      var queryParams = new SuggestDefaultNameQuery(documentId, parent.Id, SegmentItemType.Segment);
      return _suggestDefaultNameQueryHandler.Execute(queryParams);
    }

    private RaSegment CreateSegment(AddNewRootSegmentWithoutContentCommand command, string defaultName)
    {
      return new RaSegment(command.Id)
      {
        Name                         = defaultName,
        LinkToPreviousSectionHeader  = command.LinkToPreviousSectionHeader,
        LinkToPreviousSectionFooter  = command.LinkToPreviousSectionFooter,
        SegmentType                  = command.SegmentType,
        TimeStamp                    = _timeStampGenerator.GenerateTimeStamp()
      };
    }

    private RaSegment CreateHiddenSegment(AddNewRootSegmentWithoutContentCommand command)
    {
      // HiddenSegmentId must have a value here, because reading Value of an empty nullable throws
      // InvalidOperationException.
      return new RaSegment(command.HiddenSegmentId.Value)
      {
        Name = "Hidden",
        SegmentType = SegmentType.Section,        
        TimeStamp = _timeStampGenerator.GenerateTimeStamp(),
        IsHidden = true,
        ShouldBeIncludedInHiddenSection = true
      };
    }

    private static void LinkItems(IRaSegmentItem  segmentItem, IRaSegmentItemContainer parent)
    {
      // The order is one past the largest existing order, not the child count: with children
      // ordered 0, 1 and 4 the new item gets 5, and an empty container starts at 0. The item is
      // then added and given its parent back-reference.
      segmentItem.Order = parent.Children.Any()
        ? parent.Children.Max(c => c.Order) + 1
        : 0;

      parent.Children.Add(segmentItem);
      segmentItem.Parent = parent;
    }
  }
}
