/*
 * Sealed filter selecting concepts by their PeriodType.
 */
using TaxonomyData.Enums;

namespace TaxonomyData.FormulaExtension.Filters
{
    sealed class ConceptPeriodTypeFilter : Filter
    {
        public PeriodType PeriodType { get; set; }
    }
}
