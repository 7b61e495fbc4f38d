/*
 * OCC aspect variant that adds a Select expression to the inherited segment-or-scenario choice.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class OccXpathAspect : OccAspect
    {
        public Expression Select { get; set; }
    }
}
