/*
 * Renames one segment item in a document's hierarchy and announces the change. Execute looks the
 * item up through the find handler and returns early when the name is unchanged. Otherwise it asks
 * the name-check handler whether the new name is free among the item's siblings, and only then
 * assigns the name and publishes RaSegmentHierarchyChangedEvent through the Prism event
 * aggregator.
 */
using System;
using DocumentSegments.Events;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Prism.Events;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class ChangeSegmentItemNameCommandHandler : IChangeSegmentItemNameCommandHandler
    {
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly ICheckSegmentItemNameQueryHandler _checkSegmentItemNameQueryHandler;
        private readonly IEventAggregator _eventAggregator;

        public ChangeSegmentItemNameCommandHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
                                                   ICheckSegmentItemNameQueryHandler checkSegmentItemNameQueryHandler,
                                                   IEventAggregator eventAggregator)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, "findSegmentHierarchyItemQueryHandler").IsNotNull();
            Ensure.That(checkSegmentItemNameQueryHandler, "checkSegmentItemNameQueryHandler").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _checkSegmentItemNameQueryHandler = checkSegmentItemNameQueryHandler;
            _eventAggregator = eventAggregator;
        }

        public void Execute(ChangeSegmentItemNameCommand command)
        {
            Ensure.That(command, "command").IsNotNull();

            // The found hierarchy item is cast with as, so a missing id and a match that isn't an
            // IRaSegmentItem both become null and throw below.
            var segmentItem = _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(command.DocumentId, command.SegmentItemId)) as Data.DocumentSegments.IRaSegmentItem;

            if (segmentItem == null)
            {
                throw new InvalidOperationException("Item not found: " + command.SegmentItemId);
            }

            // This comparison is exact and case-sensitive. An unchanged name exits without
            // validating or publishing. A case-only change such as "Intro" to "intro" goes on to
            // the check, which skips the item's own id and so lets it pass.
            if (segmentItem.Name == command.NewName)
            {
                return;
            }

            if (!_checkSegmentItemNameQueryHandler.Execute(
                    new CheckSegmentItemNameQuery(command.DocumentId)
                    {
                        ParentId = segmentItem.Parent.Id,
                        SegmentItemId = segmentItem.Id,
                        SegmentItemName = command.NewName
                    }))
            {
                throw new InvalidOperationException("New name should be unique amongst siblings");
            }

            // The name is assigned only after the uniqueness check, so a rejected name leaves the
            // item untouched and publishes nothing.
            segmentItem.Name = command.NewName;

            RaiseRaSegmentHierarchyChanged();
        }

        /// <summary>
        /// The event is published with a null payload, so subscribers learn only that the hierarchy
        /// changed, not which item or what name.
        /// </summary>
        private void RaiseRaSegmentHierarchyChanged() => _eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
    }
}
