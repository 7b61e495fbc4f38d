/*
 * Contract for finding the index at which a source calculation node is inserted, either under a
 * parent node or in a section. The third overload begins its search at a given index and takes
 * precomputed node paths keyed by calculation ID.
 */
namespace Calculations.Services {
    using System;
    using System.Collections.Generic;
    using Calculations.Contracts.Models;

    internal interface IUsedTagsCalculationHierarchyNodeIndexSearchService {
        int GetIndexForCalculationInsertion(
            CalculationNode usedCalculationParentNode,
            CalculationNode sourceCalculation);

        int GetIndexForCalculationInsertion(CalculationSection usedSection, CalculationNode sourceCalculation);

        int GetIndexForCalculationInsertion(
            CalculationSection section,
            int searchStartIndex,
            IDictionary<Guid, IReadOnlyList<CalculationNode>> pathsByCalculationId,
            CalculationNode sourceCalculation);
    }
}
