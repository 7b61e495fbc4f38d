/*
 * Qualified name text validated by RegexObjectBase; 'p:name' and 'name' pass, while an empty
 * string or ':' fails because neither has a non-colon character.
 */
namespace TaxonomyData.FormulaExtension
{
    class QName : RegexObjectBase
    {
        protected override string RegexPattern => @"([^:]+:)?[^:]+";
    }
}
