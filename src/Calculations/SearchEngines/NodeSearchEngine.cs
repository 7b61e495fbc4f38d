/*
 * Pairs calculation nodes with presentation taxonomy nodes through the monetary-typed nodes near a
 * taxonomy node: the children of its parent and the children of its grandparent. To choose a
 * calculation node, it scores each candidate by how many of its Values name one of those nearby
 * monetary nodes. To choose a presentation node, it takes the first nearby monetary node whose
 * Name equals the calculation node's Value.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Common.Constants;
using SuccincT.Functional;

namespace Calculations.SearchEngines
{
    internal sealed class NodeSearchEngine : INodeSearchEngine
    {
        #region INodeSearchEngine Members

        public CalculationNode FindCalculationNodeMostCorrespondingToPresentationNode(
            IReadOnlyCollection<CalculationNode> calculationNodes,
            TaxonomyData.TaxonomyNode taxonomyNode)
        {
            // A single candidate is returned without scoring.
            if (calculationNodes.Count == 1)
            {
                return calculationNodes.Single();
            }

            var nearestMonetaryTaxonomyNodeNames = GetNearestMonetaryNodes(taxonomyNode).Select(n => n.Name).ToHashSet();

            // Ties keep input order because OrderByDescending is stable; for example, counts 1, 2
            // and 2 pick the second node. An empty collection makes First throw
            // InvalidOperationException.
            return calculationNodes
                .Select(cn => (CalculationNode: cn,
                    OccurrencesCount: cn.Values.Count(v => nearestMonetaryTaxonomyNodeNames.Contains(v))))
                .OrderByDescending(t => t.OccurrencesCount)
                .First()
                .CalculationNode;
        }

        public TaxonomyData.TaxonomyNode FindPresentationNodeMostCorrespondingToCalculationNode(
            TaxonomyData.TaxonomyNode relativeTaxonomyNode,
            CalculationNode calculationNode)
        {
            return GetNearestMonetaryNodes(relativeTaxonomyNode)
                .First(tn => tn.Name == calculationNode.Value);
        }

        #endregion

        private static IEnumerable<TaxonomyData.TaxonomyNode> GetNearestMonetaryNodes(
            TaxonomyData.TaxonomyNode taxonomyNode)
        {
            // The node must have a parent, and it appears among the parent's children itself. If
            // there is no grandparent, only those siblings are searched.
            var parentNode = taxonomyNode.ParentNode;
            var leftSiblingNodes = parentNode.Children;
            var rightSiblingNodes = parentNode.ParentNode?.Children;

            return leftSiblingNodes
                .Concat(rightSiblingNodes ?? Enumerable.Empty<TaxonomyData.TaxonomyNode>())
                .Into(GetMonetaryNodes);
        }

        private static IEnumerable<TaxonomyData.TaxonomyNode> GetMonetaryNodes(
            IEnumerable<TaxonomyData.TaxonomyNode> taxonomyNodes)
        {
            return taxonomyNodes.Where(n => XbrliItemTypeNames.IsMonetaryBased(n.Type));
        }
    }
}
