/*
 * Non-combinable entity identifier aspect whose scheme and value are each given as an expression.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class EntityIdentifierAspect : Aspect
    {
        public override bool IsCombinable
        {
            get { return false; }
        }

        public Expression Scheme { get; set; }

        public Expression Value { get; set; }
    }
}
