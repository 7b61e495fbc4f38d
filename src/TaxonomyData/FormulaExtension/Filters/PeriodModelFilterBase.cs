/*
 * Abstract base for the period start, end and instant filters, holding date and time expressions.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal abstract class PeriodModelFilterBase : Filter
    {
        public Expression Date { get; set; }

        public Expression Time { get; set; }
    }
}
