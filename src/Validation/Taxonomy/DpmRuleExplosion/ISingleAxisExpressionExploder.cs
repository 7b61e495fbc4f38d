/*
 * Explodes an expression along a single axis, using the supplied table cell codes.
 */
using System.Collections.Generic;
using Data;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal interface ISingleAxisExpressionExploder
    {
        IEnumerable<FormulaExpression> Explode(FormulaExpression expression, IEnumerable<TableCellCodeInfo> codes, Axis axis);
    }
}
