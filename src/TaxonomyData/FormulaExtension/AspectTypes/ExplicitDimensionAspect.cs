/*
 * Explicit dimension aspect that adds a member QName and an Omit flag to the inherited dimension.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class ExplicitDimensionAspect : DimensionAspect
    {
        public QName Member { get; set; }

        public bool Omit { get; set; }
    }
}
