/*
 * Abstract Resource base for filter types, adding no members.
 */
namespace TaxonomyData.FormulaExtension
{
    abstract class Filter : Resource
    {
        protected Filter() {}
    }
}
