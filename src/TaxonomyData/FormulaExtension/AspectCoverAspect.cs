/*
 * Aspects that can be covered, from All and single aspects such as concept, period and unit to
 * segment, scenario and dimension groups.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum AspectCoverAspect
    {
        NotSet,
        All,
        Concept,
        EntityIdentifier,
        Location,
        Period,
        Unit,
        CompleteSegment,
        CompleteScenario,
        NonXdtSegment,
        NonXdtScenario,
        Dimensions
    }
}
