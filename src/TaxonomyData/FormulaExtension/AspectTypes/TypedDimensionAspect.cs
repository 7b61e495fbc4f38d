/*
 * Typed dimension aspect that adds an XPath string, an untyped value object and an Omit flag.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class TypedDimensionAspect : DimensionAspect
    {
        public string XPath { get; set; }

        public object Value { get; set; }

        public bool Omit { get; set; }
    }
}
