/*
 * Filter type with no members or constructor arguments of its own.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class AnyFilingIndicatorFilter : FilterBase
    {
        public AnyFilingIndicatorFilter()
        {
        }
    }
}
