/*
 * Sibling filter that refers only to a variable, named by QName.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class SiblingFilter : Filter
    {
        public QName Variable { get; set; }
    }
}
