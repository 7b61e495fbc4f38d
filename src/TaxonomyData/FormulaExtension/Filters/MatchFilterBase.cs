/*
 * Abstract base for all match filters, holding the variable QName that each of them refers to.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal abstract class MatchFilterBase : Filter
    {
        public QName Variable { get; set; }
    }
}
