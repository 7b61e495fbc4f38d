/*
 * Abstract Resource subtype for assertion sets, adding no members of its own.
 */
namespace TaxonomyData.FormulaExtension
{
    abstract class AssertionSet : Resource
    {
        protected AssertionSet() {}
    }
}
