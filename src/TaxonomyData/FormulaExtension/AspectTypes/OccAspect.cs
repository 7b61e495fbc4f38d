/*
 * Abstract base for the non-combinable OCC aspects, holding the OccAspectType that picks segment
 * or scenario.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal abstract class OccAspect : Aspect
    {
        public override bool IsCombinable
        {
            get { return false; }
        }

        public OccAspectType Occ { get; set; }
    }
}
