/*
 * Concept aspect, reported as not combinable, carrying a QName and an expression for computing a
 * QName.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class ConceptAspect : Aspect
    {
        public override bool IsCombinable
        {
            get { return false; }
        }

        public QName QName { get; set; }

        public Expression QNameExpression { get; set; }
    }
}
