/*
 * Three entity filters: one by test expression, one by regex pattern string, and one by scheme
 * expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class EntityIdentifierFilter : Filter
    {
        public Expression Test { get; set; }
    }
    class EntityRegexIdentifierFilter : Filter
    {
        public string Pattern { get; set; }
    }
    class EntitySchemeFilter : Filter
    {
        public Expression Scheme { get; set; }
    }
}
