/*
 * Replaces a target segment item in one document with the data of a source item, which may come
 * from another document. Execute finds both items and the target's parent, then checks that the
 * two items have the same runtime type. It copies properties onto the target and validates the
 * changed target against its parent. It then copies content for cascading segments or for folders,
 * and raises a domain event for segment replacements. Any failed lookup, type mismatch or
 * validation error throws InvalidOperationException.
 */
using System;
using Common;
using Common.Events;
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Converters;
using DocumentSegments.Services.Content.Updaters;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Data.DocumentSegments;
using EnsureThat;
using Services.Contracts.Mapping;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class ReplaceSegmentItemCommandHandler : IReplaceSegmentItemCommandHandler
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly IRaSegmentItemConverter _converter;
        private readonly IRaSegmentItemValidationService _validationService;
        private readonly IRaSegmentContentService _raSegmentContentService;
        private readonly IRaFolderContentUpdater _raFolderContentUpdater;

        public ReplaceSegmentItemCommandHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler, IRaSegmentItemConverter converter, IRaSegmentItemValidationService validationService, IRaSegmentContentService raSegmentContentService, IRaFolderContentUpdater raFolderContentUpdater)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, "findSegmentHierarchyItemQueryHandler").IsNotNull();
            Ensure.That(converter, "converter").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(raSegmentContentService, "raSegmentContentService").IsNotNull();
            Ensure.That(raFolderContentUpdater, "raFolderContentUpdater").IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _converter = converter;
            _validationService = validationService;
            _raSegmentContentService = raSegmentContentService;
            _raFolderContentUpdater = raFolderContentUpdater;
        }

        public void Execute(ReplaceSegmentItemCommand command)
        {
            Ensure.That(command, "command").IsNotNull();

            var sourceSegmentItem = FindSegmentItem(command.SourceDocumentId, command.SourceSegmentItemId);
            var targetSegmentItem = FindSegmentItem(command.DocumentId, command.TargetSegmentItemId);
            // The parent is looked up by the target's Parent.Id within the target document, so
            // that validation can judge the target in its actual place.
            var targetSegmentItemParent = FindParent(command.DocumentId, targetSegmentItem);

            // The type check runs before any mapping, so properties are only ever copied between
            // items of the same concrete type.
            ValidateSegmentType(sourceSegmentItem, targetSegmentItem);
            // Mapping changes the target before validation runs. If validation then throws, the
            // target object is already modified in memory, but no content is copied and no event
            // is raised.
            MapProperties(sourceSegmentItem, targetSegmentItem);
            ValidateTargetSegmentItem(command.DocumentId, targetSegmentItemParent, targetSegmentItem);
            ReplaceContent(command.SourceDocumentId, command.DocumentId, sourceSegmentItem, targetSegmentItem);
            RaiseSegmentReplacedEvent(command.SourceDocumentId, command.DocumentId, sourceSegmentItem, targetSegmentItem);
        }

        private IRaSegmentItem FindSegmentItem(Guid documentId, Guid segmentItemId)
        {
            // The result is cast with as, so both a missing item and a result that is not an
            // IRaSegmentItem end in the same exception.
            return _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(documentId, segmentItemId)) as IRaSegmentItem
                   ?? throw new InvalidOperationException($"Segment item {segmentItemId} not found in document {documentId}");
        }

        private IRaSegmentItemContainer FindParent(Guid documentId, IRaSegmentItem segmentItem)
        {
            return _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(documentId, segmentItem.Parent.Id)) as IRaSegmentItemContainer
                   ?? throw new InvalidOperationException($"Parent {segmentItem.Parent.Id} for segment item {segmentItem.Id} not found in document {documentId}");
        }

        private static void ValidateSegmentType(IRaSegmentItem sourceSegmentItem, IRaSegmentItem targetSegmentItem)
        {
            // The comparison is on exact runtime types, so a subclass of the target's type also
            // counts as a mismatch.
            if (sourceSegmentItem.GetType() != targetSegmentItem.GetType())
            {
                throw new InvalidOperationException($"Source and target segment types don't match. Source type: {sourceSegmentItem.GetType().FullName}, target type: {targetSegmentItem.GetType().FullName}.");
            }
        }
        
        private void MapProperties(IRaSegmentItem sourceSegmentItem, IRaSegmentItem targetSegmentItem)
        {
            // The narrower mapping, which leaves hidden properties untouched, is used only when
            // both items are the concrete RaSegment class. Every other pair goes through the
            // general Map.
            if (sourceSegmentItem is RaSegment sourceSegment &&
                targetSegmentItem is RaSegment targetSegment)
            {
                _converter.MapExceptHiddenProperties(sourceSegment, targetSegment);
            }
            else
            {
                _converter.Map(sourceSegmentItem, targetSegmentItem);
            }
        }

        private void ValidateTargetSegmentItem(Guid documentId, IRaSegmentItemContainer parent, IRaSegmentItem segmentItem)
        {
            var validationResult = _validationService.Validate(documentId, parent, segmentItem);
            if (!validationResult.IsValid)
            {
                throw new InvalidOperationException(validationResult.ErrorMessage);
            }
        }
        
        private void ReplaceContent(Guid sourceDocumentId, Guid targetDocumentId, IIdentity sourceSegmentItem, IIdentity targetSegmentItem)
        {
            switch (sourceSegmentItem)
            {
                // A segment gets its content copied only when its cascade flag is set. A segment
                // without the flag falls through to default, and only its mapped properties
                // change.
                case IRaSegment segment when segment.ShouldCascadeSegmentChangesFromTemplateToReports:
                    _raSegmentContentService.UpdateContent(sourceDocumentId, targetDocumentId, sourceSegmentItem.Id, targetSegmentItem.Id);
                    break;
                // Folders always have their content updated, with no flag involved.
                case IRaSegmentFolder _:
                    _raFolderContentUpdater.UpdateContent(sourceDocumentId, targetDocumentId, sourceSegmentItem.Id, targetSegmentItem.Id);
                    break;
                default: 
                    break;
            };
        }
        
        private static void RaiseSegmentReplacedEvent(Guid sourceDocumentId, Guid targetDocumentId, IIdentity sourceSegmentItem, IIdentity targetSegmentItem)
        {
            // The event depends only on both items being segments, not on the cascade flag, so it
            // is also raised for segments whose content was not copied. Folder replacements raise
            // no event.
            if (sourceSegmentItem is IRaSegment && targetSegmentItem is IRaSegment)
            {
                DomainEvents.Raise(new SegmentReplacedEvent(sourceDocumentId, targetDocumentId, sourceSegmentItem.Id, targetSegmentItem.Id));
            }
        }
    }
}
