/*
 * Filter holding the ancestor to match as a QNameModel.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class AncestorFilter : Filter
    {
        public QNameModel Ancestor { get; set; }
    }
}
