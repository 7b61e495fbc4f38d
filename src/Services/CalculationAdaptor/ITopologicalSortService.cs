/*
 * Contract for ordering a document's anchors topologically; the overload also takes one anchor id
 * and a custom rule to apply to it.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace Services.CalculationAdaptor
{
    public interface ITopologicalSortService
    {
        TopologicalSortResult CreateTopologicalSort(IRatDocument document, IReadOnlyCollection<string> anchorIds);
        TopologicalSortResult CreateTopologicalSort(IRatDocument document, IReadOnlyCollection<string> anchorIds,
            string overrideAnchorId, ICustomValidationRuleViewModel overrideRule);
    }
}
