/*
 * Location filter that relates a variable, named by QName, to a location expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class LocationFilter : Filter
    {
        public QName Variable { get; set; }

        public Expression Location { get; set; }
    }
}
