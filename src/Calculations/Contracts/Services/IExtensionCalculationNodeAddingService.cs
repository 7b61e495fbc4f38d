using System.Collections.Generic;
using Data;
using TaxonomyData;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service responsible for adding <see cref="CalculationNode"/>s to <see cref="IExtensionCalculationHierarchyRepository"/>.
    /// </summary>
    public interface IExtensionCalculationNodeAddingService
    {
        /// <summary>
        /// Adds calculation nodes to <see cref="ICalculationHierarchyRepositoryBase"/> when calculation nodes
        /// don't exist in <see cref="ICalculationHierarchyRepositoryBase"/>.
        /// IMPORTANT: Supported only for extension tags for now.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="tags">The tags.</param>
        void AddCalculationNodesIfNeeded(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags);

        /// <summary>
        /// Adds calculation nodes to <see cref="ICalculationHierarchyRepositoryBase"/> when calculation nodes
        /// don't exist in <see cref="ICalculationHierarchyRepositoryBase"/>.
        /// IMPORTANT: Supported only for extension tags for now.
        /// </summary>
        /// <param name="taxonomy">The taxonomy.</param>
        /// <param name="taxonomyNode">The taxonomy node.</param>
        /// <param name="extensionSectionNodeId">The extension section node id.</param>
        void AddCalculationNodesIfNeeded(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode,
            string extensionSectionNodeId);
    }
}
