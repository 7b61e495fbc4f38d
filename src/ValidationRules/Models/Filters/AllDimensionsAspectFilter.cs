/*
 * Covering filter with no members of its own. Its typed constructor forwards only the cover flag
 * and always passes false for complement.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class AllDimensionsAspectFilter : CoveringFilterBase
    {
        #region Constructors and Destructors

        public AllDimensionsAspectFilter()
        {
        }

        public AllDimensionsAspectFilter(bool shouldCoverAspects)
            : base(shouldCoverAspects, false)
        {
        }

        #endregion
    }
}
