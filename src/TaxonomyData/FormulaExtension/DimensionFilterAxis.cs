/*
 * Axes a dimension filter can use: child or descendant, each with an or-self form.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum DimensionFilterAxis
    {
        ChildOrSelf,
        Child,
        DescendantOrSelf,
        Descendant
    }
}
