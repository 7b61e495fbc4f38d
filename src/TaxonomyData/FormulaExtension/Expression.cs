/*
 * Validated expression text; the pattern needs one non-whitespace character, so empty or
 * all-whitespace strings are rejected.
 */
namespace TaxonomyData.FormulaExtension
{
    class Expression : RegexObjectBase
    {
        protected override string RegexPattern => @"[\s]*[\S]+[\s\S]*";
    }
}
