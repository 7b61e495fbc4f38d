/*
 * Explodes the inner parts of a formula expression and returns one resulting expression.
 */
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal interface IExpressionInnerPartsExploder
    {
        FormulaExpression Explode(FormulaExpression expression);
    }
}
