/*
 * A container filter built from a FilterSet. The constructor dereferences FilterSet.Filters, so
 * that list must not be null.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class AndFilter : ContainerFilterBase
    {
        public AndFilter()
        {
        }

        public AndFilter(FilterSet filterSet, bool isComplement)
            : base(filterSet.Filters!, isComplement)
        {
        }
    }
}
