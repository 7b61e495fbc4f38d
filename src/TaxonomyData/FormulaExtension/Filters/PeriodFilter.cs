/*
 * Period filter whose only data is a Test expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class PeriodFilter : Filter
    {
        public Expression Test { get; set; }
    }
}
