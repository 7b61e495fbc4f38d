/*
 * Filter whose only data is a Test expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class GeneralFilter : Filter
    {
        public Expression Test { get; set; }
    }
}
