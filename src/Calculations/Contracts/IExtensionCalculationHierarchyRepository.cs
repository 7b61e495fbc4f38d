using System.Collections.Generic;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents an extension calculation hierarchy repository.
    /// </summary>
    /// <seealso cref="Calculations.Contracts.ICalculationHierarchyRepositoryBase" />
    public interface IExtensionCalculationHierarchyRepository : ICalculationHierarchyRepositoryBase
    {
        /// <summary>
        /// Updates calculation sections.
        /// </summary>
        /// <param name="newSectionIdsByOldId"><see cref="IDictionary{TKey,TValue}"/> of &lt;oldSectionId, newSectionId&gt;.</param>
        void UpdateCalculationSectionIds(IDictionary<string, string> newSectionIdsByOldId);
    }
}
