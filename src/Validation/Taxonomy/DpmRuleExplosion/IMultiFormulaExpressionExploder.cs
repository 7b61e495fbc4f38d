/*
 * Turns a multi-formula expression into a sequence of single formula expressions by exploding its
 * inner expression.
 */
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal interface IMultiFormulaExpressionExploder
    {
        IEnumerable<FormulaExpression> ExplodeInnerExression(MultiFormulaExpression expression);
    }
}
