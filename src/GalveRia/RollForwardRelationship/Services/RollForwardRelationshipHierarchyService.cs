/*
 * Builds the tree of segments and numeric tag anchors that a user can pick a roll-forward target
 * from, starting at the current document's segment hierarchy root. Get first derives a filter from
 * the current anchor: its period plus the "this and past" periods from the resolver's period
 * baskets, and its unit. It then recurses through the hierarchy, keeping only segments that hold
 * filter-compatible numeric anchors and only containers that end up non-empty. Finally it moves
 * the folder flagged as current to the front of the result. Filter prunes an already built tree by
 * a name search.
 */
using Data;
using Data.DocumentSegments;
using Data.Enums;
using EnsureThat;
using GalveRia.RollForwardRelationship.Data;
using GalveRia.Properties;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using SuccincT.Options;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.Extensions;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class RollForwardRelationshipHierarchyService : IRollForwardRelationshipHierarchyService
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IRollForwardRelationshipResolver _rollForwardRelationshipResolver;
        private readonly IValidationService _validationService;

        public RollForwardRelationshipHierarchyService(
            ICurrentDocumentService currentDocumentService,
            ITagAnchorNamingService tagAnchorNamingService,
            IRollForwardRelationshipResolver rollForwardRelationshipResolver,
            IValidationService validationService)
        {
            EnsureArg.IsNotNull(currentDocumentService, nameof(currentDocumentService));
            EnsureArg.IsNotNull(tagAnchorNamingService, nameof(tagAnchorNamingService));
            EnsureArg.IsNotNull(rollForwardRelationshipResolver, nameof(rollForwardRelationshipResolver));
            EnsureArg.IsNotNull(validationService, nameof(validationService));

            _currentDocumentService = currentDocumentService;
            _tagAnchorNamingService = tagAnchorNamingService;
            _rollForwardRelationshipResolver = rollForwardRelationshipResolver;
            _validationService = validationService;
        }

        /// <summary>
        /// Returns the children of the document's root container, not the root itself, so callers
        /// see the top-level folders directly; if nothing in the document passes the filter, an
        /// empty collection is returned.
        /// </summary>
        public IReadOnlyCollection<RollForwardRelationshipHierarchyNode> Get(string currentAnchorId)
        {
            var document = _currentDocumentService.CurrentDocument;

            var tagAnchors = document.TagAnchors.Items;
            var itemContainer = document.DocumentSegments.SegmentHierarchy.Root;
            // Reads the current anchor's tagging context, so currentAnchorId must resolve to an
            // anchor in the current document.
            var contextFilter = GetContextFilter(currentAnchorId);

            var root = TryCreateNodeFromItemContainer(itemContainer, tagAnchors, document, contextFilter);
            if (root.Match(out var rootNode))
            {
                // Runs with the root as both arguments so a current segment folder found near the
                // top can be moved to the front of the root's children before they are returned.
                SimplifyHierarchy(rootNode, rootNode);
                return rootNode.Children;
            }
            return CollectionEx.Empty<RollForwardRelationshipHierarchyNode>();
        }

        /// <summary>
        /// Recursive name search that builds new folder objects and leaves the input tree
        /// untouched; a folder whose own name matches is kept whole with all its children, and a
        /// folder with no match is kept only if some descendant matches.
        /// </summary>
        public List<RollForwardRelationshipHierarchyNode> Filter(IReadOnlyCollection<RollForwardRelationshipHierarchyNode> hierarchy, string filter)
        {
            var result = new List<RollForwardRelationshipHierarchyNode>();
            foreach (var node in hierarchy)
            {
                // Matching ignores case, and placeholder "none" nodes always pass, so they stay
                // offered whatever the search text.
                if (node.Name.ContainsOrdinalIgnoreCase(filter) || node is RollForwardRelationshipHierarchyNone)
                {
                    result.Add(node);
                }
                else if (node is RollForwardRelationshipHierarchyFolder folder)
                {
                    // Rebuilt folders are always marked not current, so the current-segment flag
                    // does not carry into filtered results.
                    var filteredChildren = Filter(folder.Children, filter);
                    if (filteredChildren.IsNotEmpty())
                        result.Add(new RollForwardRelationshipHierarchyFolder(
                            folder.Name,
                            folder.FolderType,
                            filteredChildren,
                            false));
                }
            }
            return result;
        }

        /// <summary>
        /// Example: if the current anchor is tagged with period P and unit U, the filter accepts
        /// anchors whose period is among the ids the baskets return for P, and it checks units
        /// against U.
        /// </summary>
        private RollForwardRelationshipFilter GetContextFilter(string currentAnchorId)
        {
            var tagAnchor = _currentDocumentService.CurrentDocument.GetTagAnchorData(currentAnchorId);
            var baseContext = tagAnchor.TaggingContext.PeriodId;
            var periodBaskets = _rollForwardRelationshipResolver.GetPeriodBaskets();
            return new RollForwardRelationshipFilter(
                currentAnchorId,
                periodBaskets.GetThisAndPastPeriodIds(baseContext),
                tagAnchor.TaggingContext.UnitId);
        }

        /// <summary>
        /// Depth-first conversion of a segment container into a folder. The result is None when no
        /// descendant produced a node, which is how empty branches get pruned all the way up.
        /// </summary>
        private Option<RollForwardRelationshipHierarchyFolder> TryCreateNodeFromItemContainer(
            IRaSegmentItemContainer itemContainer,
            IReadOnlyCollection<ITagAnchor> anchors,
            IRatDocument document,
            RollForwardRelationshipFilter contextFilter)
        {
            var folderItems = new List<RollForwardRelationshipHierarchyNode>();

            // Children are visited by their Order value so the folder keeps document order; items
            // that are neither containers nor segments are skipped.
            foreach (var item in itemContainer.Children.OrderBy(c => c.Order))
            {
                if (item is IRaSegmentItemContainer childContainer)
                {
                    if (TryCreateNodeFromItemContainer(childContainer, anchors, document, contextFilter).Match(out var folder))
                    {
                        folderItems.Add(folder);
                    }
                }
                else if (item is IRaSegment childSegment)
                {
                    if (TryCreateNodeFromSegment(childSegment, anchors, document, contextFilter).Match(out var folder))
                    {
                        folderItems.Add(folder);
                    }
                }
            }
            if (folderItems.IsEmpty())
                return Option<RollForwardRelationshipHierarchyFolder>.None();

            // Only RaSegmentFolder instances carry a folder type; any other container, such as the
            // hierarchy root, becomes a Grouping folder.
            return
                itemContainer is RaSegmentFolder containerFolder
                    ? new RollForwardRelationshipHierarchyFolder(
                        itemContainer.Name, Convert(containerFolder.SegmentFolderType), folderItems, false)
                    : new RollForwardRelationshipHierarchyFolder(
                        itemContainer.Name, RollForwardRelationshipHierarchyFolderType.Grouping, folderItems, false);
        }

        /// <summary>
        /// Maps only Grouping and Variation; any other folder type throws
        /// ArgumentOutOfRangeException and aborts building the whole tree.
        /// </summary>
        private RollForwardRelationshipHierarchyFolderType Convert(SegmentFolderType segmentFolderType)
        {
            switch (segmentFolderType)
            {
                case SegmentFolderType.Grouping:
                    return RollForwardRelationshipHierarchyFolderType.Grouping;
                case SegmentFolderType.Variation:
                    return RollForwardRelationshipHierarchyFolderType.Variation;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(segmentFolderType), segmentFolderType, null);
            }
        }

        /// <summary>
        /// Turns one segment into a folder of leaves, one per numeric anchor in that segment that
        /// passes the context filter, ordered by the anchors' Position.
        /// </summary>
        private Option<RollForwardRelationshipHierarchyFolder> TryCreateNodeFromSegment(
            IRaSegment segment,
            IEnumerable<ITagAnchor> anchors,
            IRatDocument document,
            RollForwardRelationshipFilter contextFilter)
        {
            // ReSharper disable once AssignNullToNotNullAttribute
            var tagAnchorsInSegment = anchors
                .Where(a => a.DocumentSegmentId == segment.Id && IsNumericAnchor(a))
                .OrderBy(a => a.Position)
                .ToList();
            var compatibles = tagAnchorsInSegment
                .Where(contextFilter.IsCompatible)
                .ToList();
            // Checked against all numeric anchors in the segment, not only the compatible ones,
            // but a segment with no compatible anchors still returns None even if it holds the
            // current anchor.
            var shouldShowCurrent = contextFilter.HasCurrentAnchor(tagAnchorsInSegment);
            if (compatibles.IsEmpty())
                return Option<RollForwardRelationshipHierarchyFolder>.None();

            // The segment holding the current anchor is shown under a fixed resource name instead
            // of its own name and is flagged current, which SimplifyHierarchy relies on.
            return new RollForwardRelationshipHierarchyFolder(
                shouldShowCurrent
                    ? Resources.RollForwardRelationshipCurrentSegmentFolder
                    : segment.Name,
                Convert(segment.SegmentType),
                compatibles.Select(a => new RollForwardRelationshipHierarchyLeaf(GetTagAnchorShortName(a, document), a)).ToList<RollForwardRelationshipHierarchyNode>(),
                shouldShowCurrent);
        }

        /// <summary>
        /// An anchor counts as numeric only when the validation service, given its data type and
        /// the taxonomy of its first tag, reports DataType.Numeric.
        /// </summary>
        private bool IsNumericAnchor(ITagAnchor tagAnchor)
        {
            return _validationService.GetTagDataType(tagAnchor.Data.Type, TryGetTaxonomyId(tagAnchor)) == DataType.Numeric;
        }

        private string TryGetTaxonomyId(ITagAnchor tagAnchor)
        {
            // Only the first tag is consulted; an anchor with no tags yields a null taxonomy id.
            return tagAnchor.Tags.TryFirst().FastMap(ti => _currentDocumentService.CurrentDocument.XbrlTags.Find(ti).TaxonomyId).OrValue((string)null);
        }

        /// <summary>
        /// Maps the four segment types to folder types; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static RollForwardRelationshipHierarchyFolderType Convert(SegmentType segmentType)
        {
            switch (segmentType)
            {
                case SegmentType.Section:
                    return RollForwardRelationshipHierarchyFolderType.Section;
                case SegmentType.ContinuousSection:
                    return RollForwardRelationshipHierarchyFolderType.ContinuousSection;
                case SegmentType.Page:
                    return RollForwardRelationshipHierarchyFolderType.Page;
                case SegmentType.Paragraph:
                    return RollForwardRelationshipHierarchyFolderType.Paragraph;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(segmentType), segmentType, null);
            }
        }

        private string GetTagAnchorShortName(ITagAnchor tagAnchor, IRatDocument document)
        {
            // Prefers the anchor's own name; the generated name is computed before the choice is
            // made, even when the own name is used.
            return tagAnchor.Name.OrValue(_tagAnchorNamingService.GetTagAnchorName(tagAnchor.Id, document));
        }

        /// <summary>
        /// Returns true when a folder flagged current was found directly under currentFolder; that
        /// folder is then removed there and inserted at index 0 of the root's children. Both trees'
        /// Children lists are changed in place.
        /// </summary>
        private static bool SimplifyHierarchy(
            RollForwardRelationshipHierarchyFolder root,
            RollForwardRelationshipHierarchyFolder currentFolder)
        {
            // Iterates over a snapshot list because the loop removes children from
            // currentFolder.Children while it runs.
            foreach (var child in currentFolder.Children.OfType<RollForwardRelationshipHierarchyFolder>().ToList())
            {
                if (child.IsCurrent)
                {
                    currentFolder.Children.Remove(child);
                    root.Children.Insert(0, child);
                    // Stops scanning this level at once, since its child list has just been
                    // changed.
                    return true;
                }

                // A child whose current folder was just moved out is dropped here if that left it
                // empty, so no empty folder remains directly above the moved one.
                if (SimplifyHierarchy(root, child) && child.Children.IsEmpty())
                    currentFolder.Children.Remove(child);
            }
            return false;
        }
    }
}
