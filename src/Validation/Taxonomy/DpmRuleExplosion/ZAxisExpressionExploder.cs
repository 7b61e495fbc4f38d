/*
 * Fills the code on a given axis for the cell references of an expression, as the override hook of
 * SingleAxisExpressionExploder. The code value is resolved for the passed table alias, and an
 * empty value throws. References are gathered from the expression and from the filters on each
 * reference's row, column and sheet. Only those whose table lists that value among its sheet codes
 * in the cache are kept. Of these, only references whose code on the axis is the shared Empty
 * instance are filled, so codes already present stay as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class ZAxisExpressionExploder : SingleAxisExpressionExploder, IZAxisExpressionExploder
    {
        private readonly ITableCellCodesCache _cellCodesCache;

        public ZAxisExpressionExploder(IFormulaExpressionFactory expressionFactory, ITableCellCodesCache cellCodesCache)
            : base(expressionFactory)
        {
            Ensure.That(cellCodesCache, nameof(cellCodesCache)).IsNotNull();

            _cellCodesCache = cellCodesCache;
        }

        protected override void SetCellCodeForCellReferences(FormulaExpression expression, TableCellCodeInfo code, string tableAlias, Axis axis)
        {
            string codeValue = code.GetCellCode(new TableCode(tableAlias));

            // An empty code value stops the explosion with an exception rather than being written
            // into references.
            if (codeValue == string.Empty)
            {
                throw new InvalidOperationException("Sheet code for the explosion can not be determined from the expression.");
            }

            IEnumerable<ITableCellReference> cellReferences = GetCellReferencesFromTablesWithSheet(expression, codeValue);

            foreach (ITableCellReference cellRef in cellReferences)
            {
                // ReferenceEquals tests for the shared Empty instance itself, so a code that is
                // merely equal to it is left in place.
                if (ReferenceEquals(cellRef.GetCellCode(axis), TableCellReferenceCode.Empty))
                {
                    cellRef.SetCellCode(TableCellReferenceCode.Create(codeValue), axis);
                }
            }
        }

        private IEnumerable<ITableCellReference> GetCellReferencesFromTablesWithSheet(
            FormulaExpression expression,
            string sheetName)
        {
            return expression
                .GetCellReferences()
                .SelectMany(IncludeCellReferencesFromFilter)
                .Where(cr => DoesTableSheetExist(cr.TableAlias, sheetName));
        }
        
        private static IEnumerable<ITableCellReference> IncludeCellReferencesFromFilter(ITableCellReference cellReference)
        {
            // The reference comes first, followed by the references inside its row, column and
            // sheet filters, so filter references are filled as well.
            return cellReference.Yield()
                .Concat(GetCellReferencesFromFilter(cellReference.Row))
                .Concat(GetCellReferencesFromFilter(cellReference.Column))
                .Concat(GetCellReferencesFromFilter(cellReference.Sheet));
        }

        private static IEnumerable<ITableCellReference> GetCellReferencesFromFilter(TableCellReferenceCode code)
        {
            // A null code, or a code with no filter, contributes no references.
            return code?.Filter?.GetCellReferences() ?? Enumerable.Empty<ITableCellReference>();
        }

        private bool DoesTableSheetExist(string tableAlias, string sheetName)
        {
            var sheetCellCodes = _cellCodesCache.GetSheetCellCodesForTableCode(tableAlias);
            // A table is kept when any of its sheet codes, resolved for that alias, equals the
            // sheet name; a table with no sheet codes is never kept.
            return sheetCellCodes.Any(c => c.GetCellCode(new TableCode(tableAlias)) == sheetName);
        }
    }
}
