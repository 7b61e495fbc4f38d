/*
 * Precision value filter holding one expression for the minimum.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class PrecisionValueFilter : Filter
    {
        public Expression Minimum { get; set; }
    }
}
