/*
 * Context part an OCC aspect applies to, segment or scenario; NotSet is the zero default.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum OccAspectType
    {
        NotSet,
        Segment,
        Scenario,
    }
}
