/*
 * Explodes a multi-formula expression along a single axis: rows when its scope marks all rows,
 * columns otherwise. The tables detector picks the tables to expand by, and the cell-codes cache
 * turns their reference ids into the codes for that axis. The single-axis exploder then produces
 * one expression per code.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;
using EnsureThat;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class MultiFormulaExpressionExploder : IMultiFormulaExpressionExploder
    {
        private readonly IRuleExplosionTablesDetector _explosionTablesDetector;
        private readonly ITableCellCodesCache _cellCodesCache;
        private readonly ISingleAxisExpressionExploder _expressionExploder;

        public MultiFormulaExpressionExploder(IRuleExplosionTablesDetector explosionTablesDetector, ITableCellCodesCache cellCodesCache, ISingleAxisExpressionExploder expressionExploder)
        {
            EnsureArg.IsNotNull(explosionTablesDetector, nameof(explosionTablesDetector));
            EnsureArg.IsNotNull(cellCodesCache, nameof(cellCodesCache));
            EnsureArg.IsNotNull(expressionExploder, nameof(expressionExploder));

            _explosionTablesDetector = explosionTablesDetector;
            _cellCodesCache = cellCodesCache;
            _expressionExploder = expressionExploder;
        }

        public IEnumerable<FormulaExpression> ExplodeInnerExression(MultiFormulaExpression expression)
        {
            EnsureArg.IsNotNull(expression, nameof(expression));

            IEnumerable<ITableReference> tablesToExpandBy = _explosionTablesDetector.GetTablesForRowOrColumnExplosion(expression);
            Axis explosionAxis = GetExplosionAxis(expression.Scope);
            IEnumerable<TableCellCodeInfo> codes = GetExplosionCodes(explosionAxis, tablesToExpandBy);

            return _expressionExploder.Explode(expression, codes, explosionAxis);
        }

        private Axis GetExplosionAxis(TableCellReference scope)
        {
            // Column is the fallback even when the scope does not mark all columns; in that case
            // the single-axis exploder finds nothing to explode and returns the expression
            // unchanged.
            return scope.Row.IsAll ? Axis.Row : Axis.Column;
        }

        private IEnumerable<TableCellCodeInfo> GetExplosionCodes(Axis axis, IEnumerable<ITableReference> tables)
        {
            // Unlike the rule exploder, this passes an empty table list to the cache as well,
            // instead of short-circuiting to no codes.
            return _cellCodesCache.GetCellCodesForTables(tables.Select(t => t.ReferenceId), axis);
        }
    }
}
