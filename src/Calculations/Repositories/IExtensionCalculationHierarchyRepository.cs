/*
 * Extends the public extension hierarchy repository with members that maintain its lookups.
 * Callers can get or create a section for a taxonomy node, and add or remove sections and
 * calculation nodes in caches that are named by ID and by value.
 */
namespace Calculations.Repositories {
    using Calculations.Contracts;
    using Calculations.Contracts.Models;
    using TaxonomyData;

    internal interface IExtensionCalculationHierarchyRepository : Contracts.IExtensionCalculationHierarchyRepository {
        CalculationSection GetOrCreateCalculationSection(TaxonomyNode extensionSectionNode);

        void AddToSectionCache(CalculationSection calculationSection);
        void RemoveFromSectionCache(CalculationSection calculationSection);

        void AddToCaches(CalculationNode calculationNode);
        void AddToIdCache(CalculationNode calculationNode);
        void AddToValueCache(CalculationNode calculationNode);

        void RemoveFromCaches(CalculationNode calculationNode);
        void RemoveFromIdCache(CalculationNode calculationNode);
        void RemoveFromValueCache(CalculationNode calculationNode);
    }
}
