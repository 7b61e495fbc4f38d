/*
 * Explicit dimension filter that pairs a dimension model with a member model.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class ExplicitDimensionFilter : Filter
    {
        public DimensionFilterDimensionModel Dimension { get; set; }

        public DimensionFilterMemberModel Member { get; set; }
    }
}
