/*
 * Moves a segment item into another container at a requested position. Execute resolves the item
 * and the target through the find-query handler, then asks the validation service whether the move
 * is allowed. It then detaches the item from its old parent, renumbers the siblings left behind,
 * attaches the item to the new parent and delegates positioning to the change-order handler.
 * Lookup and validation finish before any change is made, so a missing item, a missing parent or a
 * rejected move throws InvalidOperationException and leaves the tree untouched.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.ServiceInfrastructure;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Data;
using Data.DocumentSegments;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class MoveSegmentItemCommandHandler : IMoveSegmentItemCommandHandler
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly IChangeSegmentItemOrderCommandHandler _changeSegmentItemOrderCommandHandler;
        private readonly INormalizeSegmentItemContainerChildrenOrderCommandHandler _normalizeSegmentItemContainerChildrenOrderCommandHandler;
        private readonly IRaSegmentItemValidationService _validationService;

        public MoveSegmentItemCommandHandler(
            IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
            IChangeSegmentItemOrderCommandHandler changeSegmentItemOrderCommandHandler,
            INormalizeSegmentItemContainerChildrenOrderCommandHandler normalizeSegmentItemContainerChildrenOrderCommandHandler,
            IRaSegmentItemValidationService validationService)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
            Ensure.That(changeSegmentItemOrderCommandHandler, nameof(changeSegmentItemOrderCommandHandler)).IsNotNull();
            Ensure.That(normalizeSegmentItemContainerChildrenOrderCommandHandler, nameof(normalizeSegmentItemContainerChildrenOrderCommandHandler)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _changeSegmentItemOrderCommandHandler = changeSegmentItemOrderCommandHandler;
            _normalizeSegmentItemContainerChildrenOrderCommandHandler = normalizeSegmentItemContainerChildrenOrderCommandHandler;
            _validationService = validationService;
        }

        public void Execute(MoveSegmentItemCommand command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();

            // The result is cast with as, so an id that resolves to something other than an
            // IRaSegmentItem is treated the same as a missing one.
            var segmentItem = FindSegmentItem(command);
            if (segmentItem is null)
            {
                throw new InvalidOperationException($"Segment item not found: {command.SegmentItemId}");
            }

            // The target must be a container: an id that names a plain segment yields null here
            // and throws.
            var newParent = FindNewParent(command);
            if (newParent is null)
            {
                throw new InvalidOperationException($"New parent not found: {command.NewParentId}");
            }

            // Throws with the service's own message, and it must run before RemoveFromOldContainer
            // so that a rejected move changes nothing.
            Validate(command.DocumentId, newParent, segmentItem);

            // A move within the same container goes through the same path: the item is removed,
            // the remaining siblings are renumbered, then the item is added back and given
            // NewOrder.
            RemoveFromOldContainer(command.DocumentId, segmentItem);
            AddToNewContainer(command.DocumentId, segmentItem, newParent, command);
        }

        private IRaSegmentItem FindSegmentItem(MoveSegmentItemCommand command)
        {
            return _findSegmentHierarchyItemQueryHandler.Execute(
                new FindSegmentHierarchyItemQuery(command.DocumentId, command.SegmentItemId)) as IRaSegmentItem;
        }

        private IRaSegmentItemContainer FindNewParent(MoveSegmentItemCommand command)
        {
            return _findSegmentHierarchyItemQueryHandler.Execute(
                new FindSegmentHierarchyItemQuery(command.DocumentId, command.NewParentId)) as IRaSegmentItemContainer;
        }

        private void Validate(Guid documentId, IRaSegmentItemContainer newParent, IRaSegmentItem segmentItem)
        {
            SegmentItemValidationResult validationResult = _validationService.Validate(documentId, newParent, segmentItem);

            if (validationResult.IsValid)
            {
                return;
            }

            throw new InvalidOperationException(validationResult.ErrorMessage);
        }

        private void RemoveFromOldContainer(Guid documentId, IRaSegmentItem segmentItem)
        {
            // segmentItem.Parent still points at the old container here, and it is reassigned only
            // in AddToNewContainer, so this step must come first.
            segmentItem.Parent.Children.Remove(segmentItem);
            // The old container is renumbered after the item has left it, so its remaining
            // children close the gap.
            NormalizeChildrenOrder(documentId, segmentItem.Parent);
        }

        private void NormalizeChildrenOrder(Guid documentId, IIdentity container)
        {
            _normalizeSegmentItemContainerChildrenOrderCommandHandler.Execute(
                new NormalizeSegmentContainerChildrenOrderCommand(documentId, container.Id));
        }

        private void AddToNewContainer(Guid documentId, IRaSegmentItem segmentItem, IRaSegmentItemContainer newParent, MoveSegmentItemCommand command)
        {
            // Children and Parent are both updated, keeping the two sides of the link in step. A
            // later removal reads Parent to find the list to remove from.
            newParent.Children.Add(segmentItem);
            segmentItem.Parent = newParent;
            // Ordering comes last, once the item is already among the new container's children.
            _changeSegmentItemOrderCommandHandler.Execute(new ChangeSegmentItemOrderCommand(documentId, segmentItem.Id, command.NewOrder));
        }
    }
}
