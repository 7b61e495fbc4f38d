/*
 * Abstract base shared by the segment and scenario filters, holding one Test expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal abstract class SegmentScenarioFilterBase : Filter
    {
        public Expression Test { get; set; }
    }
}
