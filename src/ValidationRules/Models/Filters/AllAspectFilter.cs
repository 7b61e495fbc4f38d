/*
 * Covering filter with no members of its own. Its constructor passes the cover flag and fixes
 * complement to false.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{

    public sealed class AllAspectFilter : CoveringFilterBase
    {
        public AllAspectFilter()
        {
        }

        public AllAspectFilter(bool shouldCoverAspects)
            : base(shouldCoverAspects, false)
        {
        }
    }
}
