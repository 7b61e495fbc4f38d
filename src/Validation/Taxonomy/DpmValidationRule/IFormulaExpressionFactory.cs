/*
 * Creates single and multi formula expressions from a scope and formula parts. It can also clone
 * an expression or rebuild one from exploded parts.
 */
using System.Collections.Generic;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface IFormulaExpressionFactory
    {
        FormulaExpression CreateSingleExpression(TableCellReference scope, IEnumerable<IFormulaPart> formula);

        MultiFormulaExpression CreateMultiExpression(TableCellReference scope, IEnumerable<IFormulaPart> formula);

        /// <summary>
        /// Rebuilds a multi expression from an existing one together with its exploded inner
        /// expressions.
        /// </summary>
        MultiFormulaExpression CreateExplodedMultiExpression(MultiFormulaExpression expression, IEnumerable<FormulaExpression> innerExpressions);

        FormulaExpression CloneAsSingleExpression(FormulaExpression expression);
    }
}
