/*
 * Finds the tables over which an expression is exploded, either by row or column, or by sheet.
 */
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;
using Data.Interfaces;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal interface IRuleExplosionTablesDetector
    {
        IEnumerable<ITableReference> GetTablesForRowOrColumnExplosion(FormulaExpression expression);
        IEnumerable<ITableReference> GetTablesForSheetExplosion(FormulaExpression expression);
        /// <summary>
        /// This overload also takes a table that bounds the sheet explosion.
        /// </summary>
        IEnumerable<ITableReference> GetTablesForSheetExplosion(FormulaExpression expression, ITableReference explosionLimitTable);
    }
}
