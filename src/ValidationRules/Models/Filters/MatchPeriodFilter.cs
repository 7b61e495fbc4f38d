/*
 * Match filter with no fields of its own; its type, written under the element name MatchPeriod,
 * alone sets it apart from the other match filters.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class MatchPeriodFilter : MatchFilterBase
    {
        public MatchPeriodFilter()
        {
        }

        public MatchPeriodFilter(string variable, bool shouldMatchAny, bool shouldCoverAspects, bool isComplement)
            : base(variable, shouldMatchAny, shouldCoverAspects, isComplement)
        {
        }
    }
}
