/*
 * Typed dimension filter that pairs a dimension model with a Test expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class TypedDimensionFilter : Filter
    {
        public DimensionFilterDimensionModel Dimension { get; set; }

        public Expression Test { get; set; }
    }
}
