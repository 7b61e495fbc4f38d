/*
 * Contract for converting a source hierarchy model into the contracts hierarchy model. The other
 * methods then act on that result: they merge related sections, store the source properties of
 * sections and calculations, and number duplicate calculation nodes within sections.
 */
namespace Calculations.Services {
    using Contracts.Models;

    internal interface ICalculationHierarchyParser {
        CalculationHierarchy ParseCalculationHierarchy(Models.Hierarchy.CalculationHierarchy calculationHierarchy);

        void MergeRelatedSections(CalculationHierarchy calculationHierarchy);
        void StoreSectionsSourceProperties(CalculationHierarchy calculationHierarchy);
        void StoreCalculationsSourceProperties(CalculationHierarchy calculationHierarchy);
        void SetNumbersForDuplicateCalculationNodesInSections(CalculationHierarchy calculationHierarchy);
    }
}
