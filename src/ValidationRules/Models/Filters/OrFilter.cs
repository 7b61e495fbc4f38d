/*
 * Container filter whose constructor takes a FilterSet and hands its Filters on to
 * ContainerFilterBase, which copies them.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class OrFilter : ContainerFilterBase
    {
        public OrFilter()
        {
        }

        public OrFilter(FilterSet filterSet, bool isComplement)
            : base(filterSet.Filters, isComplement)
        {
        }
    }
}
