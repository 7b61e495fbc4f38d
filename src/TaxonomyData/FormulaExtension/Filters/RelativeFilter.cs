/*
 * Relative filter that refers only to a variable, named by QName.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class RelativeFilter : Filter
    {
        public QName Variable { get; set; }
    }
}
