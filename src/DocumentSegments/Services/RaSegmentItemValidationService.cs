/*
 * Checks that a segment item's name is unique within a parent. It hands the document id, parent
 * id, item id and name to the name-check query and turns the boolean answer into a validation
 * result. The two-argument overload uses the item's own Parent.
 */
using EnsureThat;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.Handlers;
using Common.Extensions;
using Data.DocumentSegments;
using System;
using Common;


namespace DocumentSegments.Services
{
  internal sealed class RaSegmentItemValidationService : IRaSegmentItemValidationService
  {
    private readonly ICheckSegmentItemNameQueryHandler _checkSegmentItemNameQueryHandler;     

    public RaSegmentItemValidationService(ICheckSegmentItemNameQueryHandler checkSegmentItemNameQueryHandler)
    {
      Ensure.That(checkSegmentItemNameQueryHandler, nameof (checkSegmentItemNameQueryHandler)).IsNotNull();

      _checkSegmentItemNameQueryHandler = checkSegmentItemNameQueryHandler;
    }

    public SegmentItemValidationResult Validate(Guid documentId, IRaSegmentItemContainer parent, IRaSegmentItem segmentItem)
    {
      Ensure.That(parent, nameof(parent)).IsNotNull();
      Ensure.That(segmentItem, nameof(segmentItem)).IsNotNull();

      var query = new CheckSegmentItemNameQuery(documentId)
      {
        ParentId        = parent.Id,
        SegmentItemId   = segmentItem.Id,
        SegmentItemName = segmentItem.Name
      };
      bool isNameValid = _checkSegmentItemNameQueryHandler.Execute(query);      

      // A true answer yields a valid result with no message; a false answer yields an invalid
      // result with the duplicate-name message.
      return isNameValid
        ? new SegmentItemValidationResult(isValid: true, errorMessage: null)
        : new SegmentItemValidationResult(isValid: false, errorMessage: "Segment item with the same name already exists in the given parent segment");
    }

    public SegmentItemValidationResult Validate(Guid documentId, IRaSegmentItem segmentItem)
    {
      Ensure.That(segmentItem, nameof(segmentItem)).IsNotNull();

      // An item whose Parent is null is rejected by the parent check of the overload called here.
      return Validate(documentId, segmentItem.Parent, segmentItem);
    }
  }
}
