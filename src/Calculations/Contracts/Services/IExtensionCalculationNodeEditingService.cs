using Calculations.Contracts.Models;
using Common.Extensions;
using Common.Helpers;
using EnsureThat;
using CommonServiceLocator;
using Prism.Logging;
using TaxonomyData;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service responsible for editing <see cref="CalculationNode"/>s in <see cref="IExtensionCalculationHierarchyRepository"/>.
    /// </summary>
    public interface IExtensionCalculationNodeEditingService
    {
        /// <summary>
        /// Edits the calculation nodes. Currently, it only considers edit of label and value.
        /// </summary>
        /// <param name="oldTaxonomyNode">The old taxonomy node.</param>
        /// <param name="newTaxonomyNode">The new taxonomy node.</param>
        void EditCalculationNodes(TaxonomyNode oldTaxonomyNode, TaxonomyNode newTaxonomyNode);
    }
}
