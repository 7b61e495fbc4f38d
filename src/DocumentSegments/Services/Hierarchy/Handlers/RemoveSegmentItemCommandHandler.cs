/*
 * Deletes a segment item and everything beneath it. Execute finds the item through the base class,
 * detaches it from its parent and removes stored content for the segments in its subtree. It then
 * renumbers the remaining siblings and raises a SegmentItemDeletedEvent listing the ids of the
 * item and all its descendants. The detached item keeps its own Parent and Children, and the later
 * steps rely on both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Events;
using Common.Extensions;
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using MoreLinq;
using Data;
using Data.DocumentSegments;
using SegmentFolder = Data.DocumentSegments.IRaSegmentFolder;
using IRaSegment = Data.DocumentSegments.IRaSegment;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class RemoveSegmentItemCommandHandler : SegmentItemHandlerBase, IRemoveSegmentItemCommandHandler
    {
        private readonly IRaSegmentContentService _segmentContentService;
        private readonly INormalizeSegmentItemContainerChildrenOrderCommandHandler _normalizeSegmentItemContainerChildrenOrderCommandHandler;

        public RemoveSegmentItemCommandHandler(
            IRaSegmentContentService segmentContentService,
            IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
            INormalizeSegmentItemContainerChildrenOrderCommandHandler normalizeSegmentItemContainerChildrenOrderCommandHandler)
            : base(findSegmentHierarchyItemQueryHandler)
        {
            Ensure.That(segmentContentService, nameof(segmentContentService)).IsNotNull();
            Ensure.That(normalizeSegmentItemContainerChildrenOrderCommandHandler, nameof(normalizeSegmentItemContainerChildrenOrderCommandHandler)).IsNotNull();

            _segmentContentService = segmentContentService;
            _normalizeSegmentItemContainerChildrenOrderCommandHandler = normalizeSegmentItemContainerChildrenOrderCommandHandler;
        }

        public void Execute(RemoveSegmentItemCommand command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();

            // GetSegmentItem comes from SegmentItemHandlerBase; a null result throws before
            // anything is changed.
            IRaSegmentItem item = GetSegmentItem(command.DocumentId, command.SegmentItemId);
            if (item is null)
            {
                throw new InvalidOperationException($"Item not found: {command.SegmentItemId}");
            }

            // Only the parent's Children list changes, and item.Parent stays set, so the
            // normalization step below can still reach the old container.
            RemoveItem(item);
            RemoveContent(command.DocumentId, item);
            NormalizeChildrenOrder(command.DocumentId, item.Parent);
            RaiseSegmentItemDeletedEvent(command.DocumentId, item);
        }

        private static void RemoveItem(IRaSegmentItem item)
        {
            item.Parent.Children.Remove(item);
        }

        /// <summary>
        /// Recursive: a segment's content is removed by id, and a folder passes each child back
        /// through this method. Items that are neither are skipped.
        /// </summary>
        private void RemoveContent(Guid documentId, IIdentity item)
        {
            if (item is IRaSegment)
            {
                _segmentContentService.RemoveContent(documentId, item.Id);
            }
            else if (item is SegmentFolder segmentFolder)
            {
                // The recursion follows IRaSegmentFolder children here, while FlattenNode descends
                // through any IRaSegmentItemContainer.
                foreach (IRaSegmentItem child in segmentFolder.Children)
                {
                    RemoveContent(documentId, child);
                }
            }
        }

        private void NormalizeChildrenOrder(Guid documentId, IIdentity container)
        {
            _normalizeSegmentItemContainerChildrenOrderCommandHandler.Execute(
                new NormalizeSegmentContainerChildrenOrderCommand(documentId, container.Id));
        }

        private static void RaiseSegmentItemDeletedEvent(Guid documentId, IRaSegmentItem segmentItem)
        {
            // Raised last, after detachment, content removal and renumbering are all done.
            DomainEvents.Raise(new SegmentItemDeletedEvent(documentId, GetDeletedSegmentIds(segmentItem)));
        }

        private static IReadOnlyCollection<Guid> GetDeletedSegmentIds(IRaSegmentItem segmentItem)
        {
            // Lists folders as well as segments, in pre-order: a folder F holding segment S1 and
            // folder G, with G holding S2, gives F, S1, G, S2.
            return FlattenNode(segmentItem).Select(si => si.Id).ToReadOnly();
        }

        private static IEnumerable<IRaSegmentItem> FlattenNode(IRaSegmentItem segmentItem)
        {
            if (segmentItem is not IRaSegmentItemContainer parentSegmentFolder)
            {
                // Yield wraps the single item in a one-element sequence.
                return segmentItem.Yield();
            }

            // The sequence is lazy, and ToReadOnly in GetDeletedSegmentIds evaluates it. The item
            // comes first, followed by each child's flattened subtree in turn.
            return segmentItem.Yield().Concat(parentSegmentFolder.Children.SelectMany(FlattenNode));
        }
    }
}
