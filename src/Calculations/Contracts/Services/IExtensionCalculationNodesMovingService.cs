using Calculations.Contracts.Models;
using Common.Extensions;
using EnsureThat;
using TaxonomyData;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service responsible for moving <see cref="CalculationNode"/>s in <see cref="IExtensionCalculationHierarchyRepository"/>.
    /// </summary>
    public interface IExtensionCalculationNodesMovingService
    {
        /// <summary>
        /// Moves <see cref="CalculationNode"/>s corresponding to the moved <see cref="TaxonomyNode"/> to the new root
        /// calculation node corresponding to <paramref name="targetParentTaxonomyNode"/>.
        /// </summary>
        /// <param name="taxonomyNode">The taxonomy node.</param>
        /// <param name="targetParentTaxonomyNode">The target parent taxonomy node.</param>
        void MoveCalculationNodes(TaxonomyNode taxonomyNode, TaxonomyNode targetParentTaxonomyNode);
    }
}
