/*
 * Filter pairing a custom attribute QNameModel with a value expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class ConceptCustomAttributeFilter : Filter
    {
        public QNameModel Attribute { get; set; }
        public Expression Value { get; set; }
    }
}
