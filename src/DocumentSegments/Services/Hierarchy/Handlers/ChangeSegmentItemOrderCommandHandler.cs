/*
 * Moves a segment item to a new position among its siblings. Execute finds the item and writes the
 * requested order onto it. It then bumps every other sibling whose order is at or above that value
 * by one, so the item lands ahead of them. Last, it passes the parent's id to the normalize
 * handler. The shift must follow the assignment because the sibling filter compares against the
 * item's new order.
 */
using System;
using System.Linq;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Data.DocumentSegments;
using Common;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class ChangeSegmentItemOrderCommandHandler : IChangeSegmentItemOrderCommandHandler
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly INormalizeSegmentItemContainerChildrenOrderCommandHandler _normalizeSegmentItemContainerChildrenOrderCommandHandler;

        public ChangeSegmentItemOrderCommandHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
                                                    INormalizeSegmentItemContainerChildrenOrderCommandHandler normalizeSegmentItemContainerChildrenOrderCommandHandler)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, "findSegmentHierarchyItemQueryHandler").IsNotNull();
            Ensure.That(normalizeSegmentItemContainerChildrenOrderCommandHandler, "normalizeSegmentItemContainerChildrenOrderCommandHandler").IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _normalizeSegmentItemContainerChildrenOrderCommandHandler = normalizeSegmentItemContainerChildrenOrderCommandHandler;
        }

        public void Execute(ChangeSegmentItemOrderCommand command)
        {
            Ensure.That(command, "command").IsNotNull();

            var item = FindItem(command);

            if (item == null)
            {
                throw new InvalidOperationException("Item not found: " + command.SegmentItemId);
            }

            // Example: siblings are at 0, 1, 2, 3 and the item at 3 moves to 1. The item becomes
            // 1, and ShiftSiblings turns the old 1 and 2 into 2 and 3. The old 0 stays, giving 0,
            // 1, 2, 3 with the item second.
            item.Order = command.NewOrder;

            ShiftSiblings(item);

            // Shifting alone can leave gaps or a nonzero start. For example, moving the item at 0
            // to 2 among 0 to 3 yields 1, 2, 3, 4. The parent's children go to the normalize
            // handler only after all orders are written.
            NormalizeChildrenOrder(command.DocumentId, item.Parent);
        }

        private IRaSegmentItem FindItem(ChangeSegmentItemOrderCommand command)
        {
            return _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(command.DocumentId, command.SegmentItemId)) as IRaSegmentItem;
        }

        private void ShiftSiblings(IRaSegmentItem item)
        {
            // The item itself is excluded. The query is lazy and runs during the loop, which
            // changes only Order values and never the Children collection being enumerated.
            var items = item.Parent.Children.Where(s => s != item && s.Order >= item.Order);

            foreach (var child in items)
            {
                child.Order = child.Order + 1;
            }
        }

        private void NormalizeChildrenOrder(Guid documentId, IIdentity container)
        {
            _normalizeSegmentItemContainerChildrenOrderCommandHandler
                .Execute(new NormalizeSegmentContainerChildrenOrderCommand(documentId, container.Id));
        }
    }
}
