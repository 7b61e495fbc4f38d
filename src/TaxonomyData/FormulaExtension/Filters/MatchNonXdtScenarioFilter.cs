/*
 * Match filter for non-XDT scenarios; it adds nothing to the inherited variable QName.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class MatchNonXdtScenarioFilter : MatchFilterBase
    {
    }
}
