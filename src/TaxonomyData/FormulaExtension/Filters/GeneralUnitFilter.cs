/*
 * Unit filter whose only data is a Test expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class GeneralUnitFilter : Filter
    {
        public Expression Test { get; set; }
    }
}
