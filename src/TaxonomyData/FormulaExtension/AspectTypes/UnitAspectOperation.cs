/*
 * One multiply-by or divide-by entry of a unit aspect: a measure expression and a source QName.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class UnitAspectOperation
    {
        public Expression Measure { get; set; }

        public QName Source { get; set; }
    }
}
