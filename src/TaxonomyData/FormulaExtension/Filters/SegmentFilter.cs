/*
 * Segment filter that uses the inherited Test expression, with nothing added.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class SegmentFilter : SegmentScenarioFilterBase
    {
    }
}
