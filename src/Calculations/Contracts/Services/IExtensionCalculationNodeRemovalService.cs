using System.Collections.Generic;
using Data;
using TaxonomyData;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service responsible for removing <see cref="CalculationNode"/>s from <see cref="IExtensionCalculationHierarchyRepository"/>.
    /// </summary>
    public interface IExtensionCalculationNodeRemovalService
    {
        /// <summary>
        /// Removes calculation nodes from <see cref="ICalculationHierarchyRepositoryBase"/> in case calculation nodes
        /// are not used in the document tags.
        /// IMPORTANT: Supported only for extension tags for now.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="tags">The tags.</param>
        void RemoveCalculationNodesIfNeeded(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags);

        /// <summary>
        /// Removes calculation nodes from <see cref="ICalculationHierarchyRepositoryBase"/> in case calculation nodes
        /// are not used in the document tags.
        /// IMPORTANT: Supported only for extension tags for now.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="extensionTaxonomyNode">The extension taxonomy node.</param>
        void RemoveCalculationNodesIfNeeded(IRatDocument document, TaxonomyNode extensionTaxonomyNode);
    }
}
