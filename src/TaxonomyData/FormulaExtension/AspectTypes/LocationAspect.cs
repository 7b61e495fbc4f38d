/*
 * Location aspect with no data of its own; it only reports itself as non-combinable.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class LocationAspect : Aspect
    {
        public override bool IsCombinable
        {
            get { return false; }
        }
    }
}
