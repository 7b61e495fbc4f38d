/*
 * Abstract base for dimension aspects: it reports itself combinable and holds the dimension QName
 * used by the explicit and typed subclasses.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal abstract class DimensionAspect : Aspect
    {
        public override bool IsCombinable
        {
            get { return true; }
        }

        public QName Dimensions { get; set; }
    }
}
