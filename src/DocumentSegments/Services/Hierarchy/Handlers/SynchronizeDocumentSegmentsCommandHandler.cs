/*
 * Brings a target document's segment hierarchy in line with a source document by walking both
 * hierarchy roots in four recursive passes. The passes move reordered items, remove target items
 * the source lacks, replace items whose source copy is newer, and copy source items the target
 * lacks. Each pass handles the direct children of one container pair, then recurses into child
 * containers whose ids match on both sides. Each change goes to its own command handler, and a
 * failure is caught and recorded per item, so the run continues. All per-item results are merged
 * in pass order and published in a single finished event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Events;
using Common.ServiceInfrastructure;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using RefreshLinks.Contracts;

using Common;

using Common.Extensions;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    /// <summary>
    /// Runs the synchronization. It holds no state of its own beyond the injected handlers, so
    /// every Execute call starts from the documents as stored in the repository.
    /// </summary>
    internal sealed class SynchronizeDocumentSegmentsCommandHandler : ISynchronizeDocumentSegmentsCommandHandler
    {
        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly IMoveSegmentItemCommandHandler _moveSegmentItemCommandHandler;
        private readonly ICopySegmentItemCommandHandler _copySegmentItemCommandHandler;
        private readonly IRemoveSegmentItemCommandHandler _removeSegmentItemCommandHandler;
        private readonly IReplaceSegmentItemCommandHandler _replaceSegmentItemCommandHandler;
        private readonly IGetSegmentItemFullNameQueryHandler _getSegmentItemFullNameQueryHandler;

        public SynchronizeDocumentSegmentsCommandHandler(
            IRatDocumentsRepository documentsRepository,
            IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
            IMoveSegmentItemCommandHandler moveSegmentItemCommandHandler,
            ICopySegmentItemCommandHandler copySegmentItemCommandHandler,
            IRemoveSegmentItemCommandHandler removeSegmentItemCommandHandler,
            IReplaceSegmentItemCommandHandler replaceSegmentItemCommandHandler,
            IGetSegmentItemFullNameQueryHandler getSegmentItemFullNameQueryHandler)
        {
            // EnsureThat throws ArgumentNullException here, so a misconfigured container fails at
            // construction rather than partway through a synchronization.
            Ensure.That(documentsRepository, nameof(documentsRepository)).IsNotNull();
            Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
            Ensure.That(moveSegmentItemCommandHandler, nameof(moveSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(copySegmentItemCommandHandler, nameof(copySegmentItemCommandHandler)).IsNotNull();
            Ensure.That(removeSegmentItemCommandHandler, nameof(removeSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(replaceSegmentItemCommandHandler, nameof(replaceSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(getSegmentItemFullNameQueryHandler, nameof(getSegmentItemFullNameQueryHandler)).IsNotNull();

            _documentsRepository = documentsRepository;
            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _moveSegmentItemCommandHandler = moveSegmentItemCommandHandler;
            _copySegmentItemCommandHandler = copySegmentItemCommandHandler;
            _removeSegmentItemCommandHandler = removeSegmentItemCommandHandler;
            _replaceSegmentItemCommandHandler = replaceSegmentItemCommandHandler;
            _getSegmentItemFullNameQueryHandler = getSegmentItemFullNameQueryHandler;
        }

        /// <summary>
        /// The command's SourceDocumentId names the document read from, and DocumentId names the
        /// document that is changed.
        /// </summary>
        public void Execute(SynchronizeDocumentSegmentsCommand command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();

            var sourceDocument = FindDocument(command.SourceDocumentId);
            var targetDocument = FindDocument(command.DocumentId);
            var sourceRoot = GetRoot(sourceDocument);
            var targetRoot = GetRoot(targetDocument);

            // The passes run in this fixed order, and each one starts from the two roots again.
            var reorderedItemsSynchronizationResults = ProcessReorderedItems(sourceDocument, targetDocument, sourceRoot, targetRoot);
            var removedSegmentsSynchronizationResults = ProcessRemovedSegments(sourceDocument, targetDocument, sourceRoot, targetRoot);
            var updatedItemsSynchronizationResults = ProcessUpdatedItems(sourceDocument, targetDocument, sourceRoot, targetRoot);
            var newItemsSynchronizationResults = ProcessNewItems(sourceDocument, targetDocument, sourceRoot, targetRoot);

            // This event is raised even if individual items failed, because every handler failure
            // is caught inside the passes and turned into an Error result.
            DomainEvents.Raise(new SegmentHierarchySynchronizedWithTemplateEvent());

            // The merged list keeps pass order: reorder results, then removals, updates and
            // additions, each in depth-first container order.
            ReportSynchronizationResults(
                reorderedItemsSynchronizationResults
                    .Concat(removedSegmentsSynchronizationResults)
                    .Concat(updatedItemsSynchronizationResults)
                    .Concat(newItemsSynchronizationResults)
                    .ToReadOnly());
        }

        private IRatDocument FindDocument(Guid documentId)
        {
            return _documentsRepository.Find(documentId);
        }

        private static IRaSegmentHierarchyRoot GetRoot(IDocumentSegmentsContainer segmentsContainer)
        {
            return segmentsContainer.DocumentSegments.SegmentHierarchy.Root;
        }

        /// <summary>
        /// Reordered items are looked up by id across the whole target document, not only in the
        /// matching target container. An item moved under a different parent is therefore still
        /// found and moved back to the source's parent, order and name.
        /// </summary>
        private IReadOnlyCollection<SynchronizationResultItem> ProcessReorderedItems(
            IRatDocument sourceDocument,
            IRatDocument targetDocument,
            IRaSegmentItemContainer sourceContainer,
            IRaSegmentItemContainer targetContainer)
        {
            var synchronizationResults = new List<SynchronizationResultItem>();

            var reorderedItems = sourceContainer.Children
                .Select(si => (SourceItem: si, TargetItem: TryFindSegmentItem(targetDocument, si)))
                .Where(x => x.TargetItem != null && IsReordered(x.SourceItem, x.TargetItem));

            // Items with no counterpart in the target are dropped by the Where filter, so new
            // items are left to ProcessNewItems.
            foreach (var (sourceItem, targetItem) in reorderedItems)
            {
                try
                {
                    _moveSegmentItemCommandHandler.Execute(new MoveSegmentItemCommand(
                        targetDocument.Id,
                        targetItem.Id,
                        sourceItem.Parent.Id,
                        sourceItem.Order,
                        sourceItem.Name));
                    // A move is reported only when the source item is also newer than the target
                    // item. A pure reorder of an unchanged item adds no result entry, whether it
                    // succeeds or fails.
                    if (sourceItem.IsNewerThan(targetItem))
                    {
                        synchronizationResults.Add(new SynchronizationResultItem(targetItem, SynchronizationAction.Update, SynchronizationResult.Success,
                            GetSegmentFullName(targetDocument.Id, targetItem.Id)));
                    }
                }
                catch (Exception)
                {
                    // The error entry takes its name from the source document, because the move
                    // may have left the target item in an unknown place.
                    if (sourceItem.IsNewerThan(targetItem))
                    {
                        synchronizationResults.Add(new SynchronizationResultItem(targetItem, SynchronizationAction.Update, SynchronizationResult.Error,
                            GetSegmentFullName(sourceDocument.Id, sourceItem.Id)));
                    }
                }
            }

            // Recursion only reaches child containers present by id at this level in both
            // hierarchies.
            return synchronizationResults.Concat(ProcessChildContainers(sourceDocument, targetDocument, sourceContainer, targetContainer, ProcessReorderedItems))
                .ToReadOnly();
        }

        /// <summary>
        /// The identity is cast to IIdentity&lt;Guid&gt;, so an item without a Guid id throws
        /// InvalidCastException. Any found hierarchy item that is not an IRaSegmentItem yields
        /// null, like a missing one.
        /// </summary>
        private IRaSegmentItem TryFindSegmentItem(IRatDocument document, IIdentity segmentHierarchyItem)
        {
            return _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(document.Id, ((IIdentity<Guid>)segmentHierarchyItem).Id)) as IRaSegmentItem;
        }

        /// <summary>
        /// For example, two items under the same parent with orders 2 and 3 count as reordered, and
        /// so do items with equal order but different parent ids.
        /// </summary>
        private static bool IsReordered(IRaSegmentItem first, IRaSegmentItem second)
        {
            return first.Parent.Id != second.Parent.Id || first.Order != second.Order;
        }

        private string GetSegmentFullName(Guid documentId, Guid segmentId)
        {
            // Turns the handler's separator into a backslash path, for example "Chapter - Section
            // - Item" becomes "Chapter\Section\Item". Only the exact " - " sequence with spaces is
            // replaced.
            return _getSegmentItemFullNameQueryHandler.Execute(new GetSegmentItemFullNameQuery(documentId, segmentId)).Replace(" - ", @"\");
        }

        /// <summary>
        /// Pairs direct child containers by id with an inner join and applies processFunc to each
        /// pair, which makes the calling pass recursive. Containers present on only one side are
        /// skipped here; the remove or add step at the parent level handles them as whole items.
        /// </summary>
        private static IReadOnlyCollection<SynchronizationResultItem> ProcessChildContainers(
            IRatDocument sourceDocument,
            IRatDocument targetDocument,
            IRaSegmentItemContainer sourceContainer,
            IRaSegmentItemContainer targetContainer,
            Func<IRatDocument, IRatDocument, IRaSegmentItemContainer, IRaSegmentItemContainer, IEnumerable<SynchronizationResultItem>> processFunc)
        {
            return sourceContainer.Children.OfType<IRaSegmentItemContainer>()
                .Join(
                    targetContainer.Children.OfType<IRaSegmentItemContainer>(),
                    ssc => ssc.Id,
                    tsc => tsc.Id,
                    (ssc, tsc) => (SourceChildContainer: ssc, TargetChildContainer: tsc))
                .SelectMany(x => processFunc(sourceDocument, targetDocument, x.SourceChildContainer, x.TargetChildContainer))
                .ToReadOnly();
        }

        /// <summary>
        /// Removal is decided per container level: a target child is removed when no direct child
        /// of the matching source container has the same id.
        /// </summary>
        private IReadOnlyCollection<SynchronizationResultItem> ProcessRemovedSegments(
            IRatDocument sourceDocument,
            IRatDocument targetDocument,
            IRaSegmentItemContainer sourceContainer,
            IRaSegmentItemContainer targetContainer)
        {
            var synchronizationResults = new List<SynchronizationResultItem>();

            var segmentToRemove = targetContainer.Children.Except(sourceContainer.Children, new RaSegmentItemComparer());
            // The lazy Except result is materialized first, so the loop works over a fixed list
            // while removals may change the target container's children.
            var segmentItemToRemove = segmentToRemove.ToList();

            foreach (var segmentItem in segmentItemToRemove)
            {
                // The full name is read before removal, since the item is no longer available in
                // the target once it has been removed.
                var segmentFullName = GetSegmentFullName(targetDocument.Id, segmentItem.Id);
                try
                {
                    _removeSegmentItemCommandHandler.Execute(new RemoveSegmentItemCommand(targetDocument.Id, segmentItem.Id));

                    synchronizationResults.Add(new SynchronizationResultItem(segmentItem, SynchronizationAction.Remove, SynchronizationResult.Success, segmentFullName));
                }
                catch (Exception)
                {
                    synchronizationResults.Add(new SynchronizationResultItem(segmentItem, SynchronizationAction.Remove, SynchronizationResult.Error, segmentFullName));
                }
            }

            return synchronizationResults.Concat(ProcessChildContainers(sourceDocument, targetDocument, sourceContainer, targetContainer, ProcessRemovedSegments)).ToReadOnly();
        }

        private IReadOnlyCollection<SynchronizationResultItem> ProcessUpdatedItems(
            IRatDocument sourceDocument,
            IRatDocument targetDocument,
            IRaSegmentItemContainer sourceContainer,
            IRaSegmentItemContainer targetContainer)
        {
            var synchronizationResults = new List<SynchronizationResultItem>();

            // Matches direct children by id on both sides and keeps only pairs where the source
            // item is newer. Equal or older source items are left untouched and produce no result.
            var segmentItemsToUpdate = sourceContainer.Children.Join(
                    targetContainer.Children,
                    ssi => ssi.Id,
                    tsi => tsi.Id,
                    (ssi, tsi) => (SourceSegment: ssi, TargetSegment: tsi))
                .Where(x => x.SourceSegment.IsNewerThan(x.TargetSegment));

            foreach (var (sourceSegment, targetSegment) in segmentItemsToUpdate)
            {
                var segmentFullName = GetSegmentFullName(sourceDocument.Id, sourceSegment.Id);
                try
                {
                    // The replace command takes both document ids and both item ids, so the target
                    // item is overwritten from the source item in place.
                    _replaceSegmentItemCommandHandler.Execute(new ReplaceSegmentItemCommand(sourceDocument.Id, targetDocument.Id, sourceSegment.Id, targetSegment.Id));
                    // Update results carry the source item and a name taken from the source
                    // document, unlike removals, which report the target item.
                    synchronizationResults.Add(new SynchronizationResultItem(sourceSegment, SynchronizationAction.Update, SynchronizationResult.Success, segmentFullName));
                }
                catch (Exception)
                {
                    synchronizationResults.Add(new SynchronizationResultItem(sourceSegment, SynchronizationAction.Update, SynchronizationResult.Error, segmentFullName));
                }
            }

            return synchronizationResults.Concat(ProcessChildContainers(sourceDocument, targetDocument, sourceContainer, targetContainer, ProcessUpdatedItems)).ToReadOnly();
        }

        private IReadOnlyCollection<SynchronizationResultItem> ProcessNewItems(
            IRatDocument sourceDocument,
            IRatDocument targetDocument,
            IRaSegmentItemContainer sourceContainer,
            IRaSegmentItemContainer targetContainer)
        {
            var synchronizationResults = new List<SynchronizationResultItem>();

            // New items are direct source children whose id is absent from the matching target
            // container. Matching uses the id-based comparer, not reference equality.
            var newSegments = sourceContainer.Children.Except(targetContainer.Children, new RaSegmentItemComparer());

            foreach (var newSegment in newSegments)
            {
                var segmentFullName = GetSegmentFullName(sourceDocument.Id, newSegment.Id);
                try
                {
                    // The copy command names only the source document, source item and target
                    // document.
                    _copySegmentItemCommandHandler.Execute(new CopySegmentItemCommand(sourceDocument.Id, newSegment.Id, targetDocument.Id));
                    synchronizationResults.Add(new SynchronizationResultItem(newSegment, SynchronizationAction.Add, SynchronizationResult.Success, segmentFullName));
                }
                catch (Exception)
                {
                    synchronizationResults.Add(new SynchronizationResultItem(newSegment, SynchronizationAction.Add, SynchronizationResult.Error, segmentFullName));
                }
            }

            return synchronizationResults.Concat(ProcessChildContainers(sourceDocument, targetDocument, sourceContainer, targetContainer, ProcessNewItems)).ToReadOnly();
        }

        /// <summary>
        /// Tags the results with SynchronizationType.SegmentItem, so handlers of the shared
        /// finished event can tell segment synchronizations apart.
        /// </summary>
        private static void ReportSynchronizationResults(IReadOnlyCollection<SynchronizationResultItem> results)
        {
            DomainEvents.Raise(new RefreshLinksSynchronizationFinishedEvent(results, SynchronizationType.SegmentItem));
        }
    }

    /// <summary>
    /// Compares segment items by Id alone, so the same item read from two documents or loaded twice
    /// counts as one element in the Except calls above.
    /// </summary>
    internal sealed class RaSegmentItemComparer : IEqualityComparer<IRaSegmentItem>
    {
        public bool Equals(IRaSegmentItem x, IRaSegmentItem y)
        {
            // Two null items are not equal here, because either null makes the result false.
            return x != null && y != null && x.Id == y.Id;
        }

        public int GetHashCode(IRaSegmentItem obj)
        {
            // Hashes only the Id, matching Equals, so items with equal ids fall into the same hash
            // bucket.
            return obj.Id.GetHashCode();
        }
    }
}
