/*
 * Holds a variable QName and a BoundaryToken that picks start or end; NotSet is the zero default.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class PeriodInstantDurationFilter : Filter
    {
        public QName Variable { get; set; }

        public BoundaryToken Boundary { get; set; }
    }
}
