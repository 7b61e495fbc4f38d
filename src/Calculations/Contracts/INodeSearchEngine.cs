using System.Collections.Generic;
using Calculations.Contracts.Models;
using TaxonomyData;

namespace Calculations.Contracts
{
    /// <summary>
    ///     Represents a calculation node search engine.
    /// </summary>
    /// <remarks>
    ///     The main objective is to search for a corresponding entry in any of selected instances, based on cost-distance
    ///     algorithms.
    /// </remarks>
    public interface INodeSearchEngine
    {
        /// <summary>
        /// Finds a <see cref="CalculationNode"/> which most corresponds to <see cref="TaxonomyNode"/>.
        /// </summary>
        /// <param name="calculationNodes">The calculation nodes.</param>
        /// <param name="taxonomyNode">The taxonomy node.</param>
        /// <returns><see cref="CalculationNode"/>.</returns>
        CalculationNode FindCalculationNodeMostCorrespondingToPresentationNode(
            IReadOnlyCollection<CalculationNode> calculationNodes,
            TaxonomyNode taxonomyNode);

        /// <summary>
        /// Finds a <see cref="TaxonomyNode"/> which most corresponds to <see cref="CalculationNode"/> and which has
        /// the same ancestor as <paramref name="relativeTaxonomyNode"/>.
        /// </summary>
        /// <param name="relativeTaxonomyNode">The relative taxonomy node.</param>
        /// <param name="calculationNode">The calculation node.</param>
        /// <returns><see cref="TaxonomyNode"/>.</returns>
        TaxonomyNode FindPresentationNodeMostCorrespondingToCalculationNode(
            TaxonomyNode relativeTaxonomyNode,
            CalculationNode calculationNode);
    }
}
