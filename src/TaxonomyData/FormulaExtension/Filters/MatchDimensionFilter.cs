/*
 * Match filter that names a dimension by QName, besides the inherited variable.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class MatchDimensionFilter : MatchFilterBase
    {
        public QName Dimension { get; set; }
    }
}
