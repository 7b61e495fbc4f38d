/*
 * Moves the calculation nodes of a taxonomy subtree from its source section to the section of a
 * target parent node. MoveCalculationNodes gathers the calculation nodes of the non-abstract nodes
 * in the subtree and clones them as pruned top-level subtrees for the target section. It then
 * removes the originals from the source and adds the clones to the target and the repository
 * caches. Cloning and the shared-name check run before removal, so they see the source tree
 * intact. Nodes whose value already exists in the target are not copied, and originals whose name
 * is shared with a taxonomy node staying in the source are not removed.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts.Models;
using Calculations.Contracts.Services;
using Calculations.Repositories;
using Common.Collections;
using Common.Extensions;
using EnsureThat;
using static MoreLinq.Extensions.SkipLastExtension;
using TaxonomyData;

namespace Calculations.Services
{
    internal sealed class ExtensionCalculationNodesMovingService : IExtensionCalculationNodesMovingService
    {
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        public ExtensionCalculationNodesMovingService(IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
        {
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        public void MoveCalculationNodes(TaxonomyNode taxonomyNode, TaxonomyNode targetParentTaxonomyNode)
        {
            TaxonomyNode sourceTaxonomySectionNode = taxonomyNode.GetSectionNode();
            // Each pair holds a non-abstract taxonomy node from the dragged subtree, root
            // included, with its calculation nodes in the source section; nodes with none are
            // dropped.
            List<(TaxonomyNode taxonomyNode, IReadOnlyList<CalculationNode>calculationNodes)> taxonomyNodesWithCalculationNodesToMove = taxonomyNode
                .GetAllChildNodesIncludingRoot()
                .Where(tn => !tn.IsAbstract)
                .Select(tn => (tn, GetCalculationNodes(sourceTaxonomySectionNode.Id, tn)))
                .Where(x => x.Item2.Any())
                .ToList();

            if (taxonomyNodesWithCalculationNodesToMove.IsEmpty())
            {
                return;
            }

            List<CalculationNode> calculationNodesToMove = taxonomyNodesWithCalculationNodesToMove.SelectMany(x => x.calculationNodes).ToList();
            // The target section is fetched or created before cloning, because its existing values
            // decide which nodes get copied.
            CalculationSection targetCalculationSection = GetOrCreateCalculationSection(targetParentTaxonomyNode.GetSectionNode());
            IReadOnlyCollection<CalculationNode> clonedSubtreesToMove = GetClonedSubtreesToMove(calculationNodesToMove, targetCalculationSection);
            ISet<string> nonUniqueDraggableTaxonomyNodeNames = GetNonUniqueDraggableTaxonomyNodeNames(
                sourceTaxonomySectionNode, taxonomyNodesWithCalculationNodesToMove.Select(x => x.taxonomyNode).ToReadOnly());
            RemoveCalculationNodesFromSourceSection(calculationNodesToMove, FindCalculationSection(sourceTaxonomySectionNode.Id), nonUniqueDraggableTaxonomyNodeNames);
            AddCalculationNodeSubtreesToTargetSection(targetCalculationSection, clonedSubtreesToMove);
        }

        /// <summary>
        /// A missing repository entry yields an empty list, so the Any filter in
        /// MoveCalculationNodes drops that taxonomy node.
        /// </summary>
        private IReadOnlyList<CalculationNode> GetCalculationNodes(string sectionId, TaxonomyNode taxonomyNode) =>
            _extensionCalculationHierarchyRepository.TryGetCalculationNodes(sectionId, taxonomyNode.Name, out IReadOnlyList<CalculationNode> calculationNodes)
                ? calculationNodes
                : CollectionEx.Empty<CalculationNode>();

        private CalculationSection GetOrCreateCalculationSection(TaxonomyNode sectionNode) =>
            _extensionCalculationHierarchyRepository.GetOrCreateCalculationSection(sectionNode);

        private static IReadOnlyCollection<CalculationNode> GetClonedSubtreesToMove(IEnumerable<CalculationNode> calculationNodesToMove, CalculationSection targetCalculationSection)
        {
            // Copies only nodes whose Value is absent from the target section, so the move adds no
            // duplicate values there.
            HashSet<string> calculationNodeValuesToExclude = targetCalculationSection.GetAllCalculationNodes()
                .Select(cn => cn.Value).ToHashSet();
            IReadOnlyCollection<CalculationNode> draggableCalculationNodes = calculationNodesToMove
                .Where(cn => !calculationNodeValuesToExclude.Contains(cn.Value))
                .ToReadOnly();
            IReadOnlyCollection<CalculationNode> calculationNodeSubtreesToMove = CollapseIntoCalculationNodeSubtrees(draggableCalculationNodes)
                .Select(cn => cn.CloneSubtree()).ToReadOnly();

            RemoveNonDraggableCalculationNodesFromSubtrees(calculationNodeSubtreesToMove, draggableCalculationNodes);
            return calculationNodeSubtreesToMove;
        }

        /// <summary>
        /// Keeps only top-most nodes: a node is dropped when any entry of its path except the last
        /// is also in the set, e.g. with parent A and child B both given, only A stays and B
        /// travels inside A's cloned subtree.
        /// </summary>
        private static IEnumerable<CalculationNode> CollapseIntoCalculationNodeSubtrees(IReadOnlyCollection<CalculationNode> calculationNodes)
        {
            HashSet<CalculationNode> calculationNodeSubtrees = calculationNodes.ToHashSet();

            foreach (CalculationNode calculationNode in calculationNodes)
            {
                if (calculationNode.GetPath().SkipLast(1).Any(calculationNodeSubtrees.Contains))
                {
                    calculationNodeSubtrees.Remove(calculationNode);
                }
            }

            return calculationNodeSubtrees;
        }

        /// <summary>
        /// Within each cloned subtree, non-root nodes whose Value is not draggable are detached
        /// from their parent; the list is materialized first because removal changes the children
        /// being walked.
        /// </summary>
        private static void RemoveNonDraggableCalculationNodesFromSubtrees(IReadOnlyCollection<CalculationNode> calculationNodeSubtrees,
            IEnumerable<CalculationNode> draggableCalculationNodes)
        {
            HashSet<string> draggableCalculationNodeValues = draggableCalculationNodes.Select(cn => cn.Value).ToHashSet();

            foreach (CalculationNode nonDraggableCalculationNode in calculationNodeSubtrees.SelectMany(cn => cn.GetAllNodesFromSubtree())
                .Except(calculationNodeSubtrees).ToList())
            {
                if (!draggableCalculationNodeValues.Contains(nonDraggableCalculationNode.Value))
                {
                    nonDraggableCalculationNode.Remove(nonDraggableCalculationNode.ParentNode.Children);
                }
            }
        }

        /// <summary>
        /// Returns names of moved taxonomy nodes that also belong to some other node of the source
        /// section; e.g. if X appears twice in the section and only one X is moved, X is returned
        /// and its calculation nodes stay in the source.
        /// </summary>
        private static ISet<string> GetNonUniqueDraggableTaxonomyNodeNames(TaxonomyNode sectionTaxonomyNode,
            IReadOnlyCollection<TaxonomyNode> taxonomyNodesToMove)
        {
            return sectionTaxonomyNode.GetAllChildNodesIncludingRoot().Except(taxonomyNodesToMove).Select(tn => tn.Name)
                .Intersect(taxonomyNodesToMove.Select(tn => tn.Name)).ToHashSet();
        }

        private void RemoveCalculationNodesFromSourceSection(IEnumerable<CalculationNode> calculationNodes, CalculationSection calculationSection,
            ISet<string> nonUniqueDraggableTaxonomyNodeNames)
        {
            foreach (CalculationNode calculationNode in calculationNodes)
            {
                // Only nodes whose value is not shared with a remaining taxonomy node are detached
                // from the section list or their parent and dropped from the value cache.
                if (!nonUniqueDraggableTaxonomyNodeNames.Contains(calculationNode.Value))
                {
                    calculationNode.Remove(calculationNode.ParentNode == null ? calculationSection.Calculations : calculationNode.ParentNode.Children);
                    _extensionCalculationHierarchyRepository.RemoveFromValueCache(calculationNode);
                }
            }

            // An emptied source section is removed from the hierarchy and the section cache.
            if (calculationSection.Calculations.Any())
            {
                return;
            }

            _extensionCalculationHierarchyRepository.CalculationHierarchy.CalculationSections.Remove(calculationSection);
            _extensionCalculationHierarchyRepository.RemoveFromSectionCache(calculationSection);
        }

        private CalculationSection FindCalculationSection(string sectionNodeId) =>
            _extensionCalculationHierarchyRepository.FindCalculationSection(sectionNodeId);

        private void AddCalculationNodeSubtreesToTargetSection(CalculationSection calculationSection, IEnumerable<CalculationNode> calculationSubtrees)
        {
            foreach (CalculationNode calculationNodeSubtree in calculationSubtrees)
            {
                // Each cloned subtree is relabelled with the target section id and becomes a root
                // of the target section, and every node in it is registered in the caches.
                calculationNodeSubtree.ChangeSectionIdInSubtree(calculationSection.Id);
                calculationSection.Calculations.Add(calculationNodeSubtree);

                foreach (CalculationNode calculationNode in calculationNodeSubtree.GetAllNodesFromSubtree())
                {
                    _extensionCalculationHierarchyRepository.AddToCaches(calculationNode);
                }
            }
        }
    }
}
