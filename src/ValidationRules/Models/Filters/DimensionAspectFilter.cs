/*
 * Dimension filter with nothing added to DimensionFilterBase. Its constructor forwards the
 * dimension and both flags unchanged.
 */
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class DimensionAspectFilter : DimensionFilterBase
    {
        public DimensionAspectFilter()
        {
        }

        public DimensionAspectFilter(
            string dimension,
            bool shouldCoverAspects,
            bool isComplement)
            : base(dimension, shouldCoverAspects, isComplement)
        {
        }
    }
}
