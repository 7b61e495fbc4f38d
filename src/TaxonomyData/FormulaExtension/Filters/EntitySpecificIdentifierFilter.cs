/*
 * Entity identifier filter whose scheme and value are each given as an expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class EntitySpecificIdentifierFilter : Filter
    {
        public Expression Scheme { get; set; }

        public Expression Value { get; set; }
    }
}
