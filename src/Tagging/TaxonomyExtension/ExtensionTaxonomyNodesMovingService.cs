/*
 * Moves a taxonomy node and its subtree under a new parent, then brings the taxonomy caches and
 * the document's tags in line. Before reparenting, it records both section nodes and the list of
 * moved nodes. Each moved node is then removed from and re-added to the current document's
 * taxonomy caches. Tags are moved to the target section only for element names that belong to the
 * moved nodes and to no node left in the source section. Tags found among the removed tags are
 * moved as well. Every reassigned tag loses its scenario content.
 */
namespace Tagging.TaxonomyExtension
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;
    using MoreLinq;

    using Data;
    using Common.Extensions;

    using TaxonomyData;

    using EnsureThat;

    using Tagging.Contracts.TaxonomyExtension;

    using Services.Contracts.CurrentDocument;
    using Services.Contracts;


    #endregion

    internal sealed class ExtensionTaxonomyNodesMovingService : IExtensionTaxonomyNodesMovingService
    {
        #region Fields and Properties

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        #endregion

        #region Constructor

        public ExtensionTaxonomyNodesMovingService(ICurrentDocumentService currentDocumentService, IDocumentTaxonomyFinder documentTaxonomyFinder)
        {
            EnsureArg.IsNotNull(currentDocumentService);
            EnsureArg.IsNotNull(documentTaxonomyFinder);

            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
        }

        #endregion

        #region Implementation of IExtensionTaxonomyNodesMovingService

        public void MoveTaxonomyNodes(TaxonomyNode taxonomyNode, TaxonomyNode targetParentTaxonomyNode)
        {
            // Materialized before the ParentNode change, so the list is the subtree exactly as it
            // was selected.
            var nodesToMove = taxonomyNode.GetAllChildNodesIncludingRoot().ToList();

            // Both section nodes are captured before reparenting; the source section is needed
            // later to find names that stay behind.
            var sourceSectionNode = taxonomyNode.GetSectionNode();
            var targetSectionNode = targetParentTaxonomyNode.GetSectionNode();

            // Only the root is reparented; its descendants keep their parent links and move with
            // it.
            taxonomyNode.ParentNode = targetParentTaxonomyNode;

            // Runs after reparenting, so nodes are re-added to the caches in their new position.
            MoveToTargetSectionCaches(nodesToMove);

            ReassignTagsToTargetSection(nodesToMove, sourceSectionNode, targetSectionNode);
        }

        #endregion

        #region Helpers

        private void MoveToTargetSectionCaches(IEnumerable<TaxonomyNode> taxonomyNodesToMove)
        {
            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);

            foreach (var taxonomyNode in taxonomyNodesToMove)
            {
                // Removing and then adding each node refreshes its cache entries from its current
                // state.
                taxonomy.RemoveTaxonomyNodeFromCaches(taxonomyNode);
                taxonomy.AddTaxonomyNodeToCaches(taxonomyNode);
            }
        }

        private void ReassignTagsToTargetSection(IReadOnlyCollection<TaxonomyNode> taxonomyNodes, TaxonomyNode sourceTaxonomySection, TaxonomyNode targetTaxonomySection)
        {
            var document = _currentDocumentService.CurrentDocument;
            
            // Tags whose element name is still used by a node left in the source section stay
            // where they are.
            var nodeNamesToReassign = GetUniqueDraggableTaxonomyNodeNames(sourceTaxonomySection, taxonomyNodes);
            // The target section id is resolved once and used for both the live and the removed
            // tags.
            var targetSectionId = targetTaxonomySection.GetSectionNode().Id;

            foreach (var nodeName in nodeNamesToReassign)
            {
                var tagsToReassign = GetTagsByElementName(document, nodeName);
                ReassignTagsToSection(tagsToReassign, targetSectionId);
            }

            // we need to reassign tags that were previously removed, so they are put back into the correct taxonomy section
            var removedTags = document.XbrlTags.GetSafeRemovedItems().Where(t => nodeNamesToReassign.Contains(t.ElementName));
            // The removed tags are filtered with the same name set as the live tags.
            ReassignTagsToSection(removedTags, targetSectionId);
        }

        private static ISet<string> GetUniqueDraggableTaxonomyNodeNames(TaxonomyNode sectionTaxonomyNode, IReadOnlyCollection<TaxonomyNode> taxonomyNodesToMove)
        {
            // Example: the source section holds nodes named S, A, B, A, and the moved subtree is B
            // plus one A. Outside names are S and A, inside names are B and A, the overlap is A,
            // so only B is returned. This method runs after reparenting, so the moved nodes may
            // already be outside the section; Except then removes nothing.
            var taxonomyNodeNamesOutsideSelection = sectionTaxonomyNode.GetAllChildNodesIncludingRoot().Except(taxonomyNodesToMove).Select(tn => tn.Name);
            var taxonomyNodeNamesInsideSelection = taxonomyNodesToMove.Select(tn => tn.Name).ToList();
            var taxonomyNodeNamesInSelectionNotCoveredOutside = taxonomyNodeNamesInsideSelection.Except(taxonomyNodeNamesInsideSelection.Intersect(taxonomyNodeNamesOutsideSelection)).ToList();
            // A set makes the Contains checks in ReassignTagsToTargetSection cheap and drops
            // duplicate names.
            return MoreEnumerable.ToHashSet(taxonomyNodeNamesInSelectionNotCoveredOutside);
        }

        private static void ReassignTagsToSection(IEnumerable<IXbrlTag> tags, string sectionNodeId)
        {
            foreach (var xbrlTag in tags)
            {
                // Only ScenarioContent is cleared below; SegmentContent is left unchanged.
                xbrlTag.ExtensionSectionNodeId = sectionNodeId;

                // if the tag is assigned to another section (apart from the DEI/Cover section), it can't belong to an explicit axis and member,
                // so we need to remove it        
                xbrlTag.ScenarioContent.Clear();
            }
        }

        private static IReadOnlyCollection<IXbrlTag> GetTagsByElementName(IRatDocument document, string elementName)
        {
            // Only facts that implement IXbrlTag are returned; other facts with the same element
            // name are ignored.
            return document.XbrlTags.GetFactsByElementName(elementName).OfType<IXbrlTag>().ToReadOnly();
        }

        #endregion
    }
}
