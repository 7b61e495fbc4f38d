/*
 * Match filter with no fields of its own; its type, written as MatchScenario, is all that
 * distinguishes it.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class MatchScenarioFilter : MatchFilterBase
    {
        public MatchScenarioFilter()
        {
        }

        public MatchScenarioFilter(string variable, bool shouldMatchAny, bool shouldCoverAspects, bool isComplement)
            : base(variable, shouldMatchAny, shouldCoverAspects, isComplement)
        {
        }
    }
}
