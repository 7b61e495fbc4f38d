/*
 * Nil value filter with no data; its type alone carries the meaning.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class NilValueFilter : Filter
    {
    }
}
