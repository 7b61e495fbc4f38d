/*
 * Sealed filter selecting concepts by a BalanceType value.
 */
using TaxonomyData.Enums;

namespace TaxonomyData.FormulaExtension.Filters
{
    sealed class ConceptBalanceTypeFilter : Filter
    {
        public BalanceType Balance { get; set; }
    }
}
