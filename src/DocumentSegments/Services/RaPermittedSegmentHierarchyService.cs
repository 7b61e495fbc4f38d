/*
 * Answers the permitted-segment-hierarchy query for a document by building a pruned copy of its
 * segment tree. The stored root is fetched, and its children are walked recursively in Order. Each
 * kept item is cloned and re-parented under the new tree, so the stored tree is not modified here.
 * An item is dropped when it is hidden and not meant for the hidden section, or when its
 * suppression rule says so. Folders left with no children are dropped too.
 */
namespace DocumentSegments.Services
{
    using DocumentSegments.Contracts;
    using DocumentSegments.Contracts.CommandsAndQueries;
    using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
    using DocumentSegments.Services.Hierarchy.Handlers;
    using EnsureThat;
    using System.Collections.Generic;
    using System.Linq;
    using Common.ServiceInfrastructure;
    using DocumentSegments.Converters;
    using Data.DocumentSegments;
    using SegmentFolderType = Data.DocumentSegments.SegmentFolderType;
    using Common.Extensions;
    using SuccincT.Options;
    using global::Services.Presentation.Contracts;

    internal sealed class RaPermittedSegmentHierarchyService : IRaPermittedSegmentHierarchyService, IQueryHandler<GetPermittedSegmentHierarchyQuery, IRaSegmentHierarchyRoot>
    {
        private readonly IGetRootQueryHandler _getRootQueryHandler;
        private readonly IRaSegmentItemConverter _raSegmentItemConverter;
        private readonly ISuppressionRulesExecutionService _suppressionRulesExecutionService;
        private readonly IApplicationModeState _applicationModeState;

        public RaPermittedSegmentHierarchyService(
            IGetRootQueryHandler getRootQueryHandler,
            IRaSegmentItemConverter raSegmentItemConverter,
            ISuppressionRulesExecutionService suppressionRulesExecutionService,
            IApplicationModeState applicationModeState)
        {
            Ensure.That(getRootQueryHandler, nameof(getRootQueryHandler)).IsNotNull();
            Ensure.That(raSegmentItemConverter, nameof(raSegmentItemConverter)).IsNotNull();
            Ensure.That(suppressionRulesExecutionService, nameof(suppressionRulesExecutionService)).IsNotNull();
            Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();

            _getRootQueryHandler = getRootQueryHandler;
            _raSegmentItemConverter = raSegmentItemConverter;
            _suppressionRulesExecutionService = suppressionRulesExecutionService;
            _applicationModeState = applicationModeState;
        }

        public IRaSegmentHierarchyRoot Execute(GetPermittedSegmentHierarchyQuery query)
        {
            Ensure.That(query, nameof(query)).IsNotNull();

            // The query must be non-null. The new root built from this keeps the stored root's Id.
            var root = _getRootQueryHandler.Execute(new GetRootQuery(query.DocumentId));

            return GetPermittedSegmentHierarchy(query.DocumentId, root);
        }

        private IRaSegmentHierarchyRoot GetPermittedSegmentHierarchy(System.Guid documentId, IRaSegmentItemContainer root)
        {
            var permittedRoot = new RaSegmentHierarchyRoot(root.Id);
            var orderedChildren = GetOrderedChildren(root);
            var permittedChildren = GetPermittedSegmentItems(documentId, permittedRoot, orderedChildren);

            permittedRoot.Children.AddRange(permittedChildren);

            return permittedRoot;
        }

        private IEnumerable<IRaSegmentItem> GetPermittedSegmentItems(System.Guid documentId, IRaSegmentItemContainer parent, IEnumerable<IRaSegmentItem> segmentItems)
        {
            // Choose keeps only the items whose Option has a value, so dropped items vanish
            // without leaving gaps in the sequence.
            return segmentItems
                .Select(si => GetPermittedSegmentItem(documentId, parent, si))
                .Choose();
        }

        private Option<IRaSegmentItem> GetPermittedSegmentItem(System.Guid documentId, IRaSegmentItemContainer parent, IRaSegmentItem segmentItem)
        {
            if ((segmentItem.IsHidden && !segmentItem.ShouldBeIncludedInHiddenSection) || IsSuppressed(documentId, segmentItem))
            {
                return Option<IRaSegmentItem>.None();
            }

            var segmentItemClone = _raSegmentItemConverter.Clone(segmentItem);
            // The clone is attached to the new parent, not the stored one, so the result tree
            // links only to cloned nodes.
            segmentItemClone.Parent = parent;

            switch (segmentItemClone)
            {
                case IRaSegment _:
                    return segmentItemClone.Some();

                case IRaSegmentFolder folderClone:
                    // Children are taken from the stored folder, since the clone has none added
                    // yet, but they are parented to the clone.
                    var permittedChildren = GetPermittedFolderChildren(documentId, folderClone, (IRaSegmentFolder)segmentItem).ToReadOnly();
                    if (permittedChildren.Any())
                    {
                        folderClone.Children.AddRange(permittedChildren);

                        return segmentItemClone.Some();
                    }
                    
                    // A folder with no permitted children is pruned, for example a grouping whose
                    // two segments are both suppressed.
                    return Option<IRaSegmentItem>.None();

                default:
                    throw new System.ArgumentOutOfRangeException($"Unknown '{segmentItem.GetType().Name}' segemnt item type");
            }
        }

        private IEnumerable<IRaSegmentItem> GetPermittedFolderChildren(System.Guid documentId, IRaSegmentItemContainer parent, IRaSegmentFolder folder)
        {
            var orderedChildren = GetOrderedChildren(folder);

            switch (folder.SegmentFolderType)
            {
                case SegmentFolderType.Variation:
                    // A variation keeps at most one child: the first in Order that is not
                    // suppressed. That child is then checked again in full, so if it is hidden and
                    // not meant for the hidden section it is dropped and no later sibling is
                    // tried. For example, children ordered 1 suppressed, 2 hidden, 3 plain give an
                    // empty variation, which is then pruned.
                    var firstPermittedChildResult = GetFirstPermittedDirectChild(documentId, orderedChildren);

                    return firstPermittedChildResult.MatchResult(
                        c => new[] { GetPermittedSegmentItem(documentId, parent, c) }.Choose(),
                        Enumerable.Empty<IRaSegmentItem>());

                case SegmentFolderType.Grouping:
                    // A grouping keeps every child that passes the checks on its own.
                    return GetPermittedSegmentItems(documentId, parent, orderedChildren);

                default:
                    throw new System.ArgumentOutOfRangeException($"Unknown '{folder.SegmentFolderType}' segemnt folder type");
            }
        }

        /// <summary>
        /// OrderBy is stable, so items with equal Order keep their stored sequence. The result is
        /// lazy and is only sorted when enumerated.
        /// </summary>
        private static IEnumerable<IRaSegmentItem> GetOrderedChildren(IRaSegmentItemContainer container) =>
            container
                .Children
                .OrderBy(i => i.Order);

        private Option<IRaSegmentItem> GetFirstPermittedDirectChild(System.Guid documentId, IEnumerable<IRaSegmentItem> children) =>
            children
                .TryFirst(c => !IsSuppressed(documentId, c));

        /// <summary>
        /// An item is never suppressed in ReportAutomation mode or when it has no rule. Because of
        /// short-circuit evaluation, the rule is executed for the document only when neither of
        /// those holds.
        /// </summary>
        private bool IsSuppressed(System.Guid documentId, IRaSegmentItem segmentItem) =>
            _applicationModeState.ApplicationMode != global::Services.Presentation.Contracts.ApplicationMode.ReportAutomation &&
            segmentItem.SuppressionRule != null &&
            _suppressionRulesExecutionService.Execute(documentId, segmentItem);
    }
}
