/*
 * Splits a formula expression along one axis into one copy per cell code. If the scope marks that
 * axis as all, the scope code is cleared on the original expression. Each clone made by the
 * expression factory then gets the given code written into the references of the scope's table
 * that are still empty on that axis. An expression that is not explosive on the axis comes back
 * alone and unchanged.
 */
using System.Linq;
using Common.Extensions;
using System.Collections.Generic;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using EnsureThat;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal class SingleAxisExpressionExploder : ISingleAxisExpressionExploder
    {
        private readonly IFormulaExpressionFactory _expressionFactory;

        public SingleAxisExpressionExploder(IFormulaExpressionFactory expressionFactory)
        {
            EnsureArg.IsNotNull(expressionFactory, nameof(expressionFactory));
            _expressionFactory = expressionFactory;
        }

        public IEnumerable<FormulaExpression> Explode(FormulaExpression expression, IEnumerable<TableCellCodeInfo> codes, Axis axis)
        {
            EnsureArg.IsNotNull(expression, nameof(expression));
            EnsureArg.IsNotNull(codes, nameof(codes));

            if (!IsExpressionExplosiveForAxis(expression, axis))
            {
                return expression.Yield();
            }
            // This runs eagerly, before the lazy copies are made, so the caller's expression loses
            // its all code even when no codes are given or the result is never enumerated; the
            // clones inherit the cleared scope.
            MakeExpressionUnexplosiveForAxis(expression, axis);

            return ExplodeExpressionForCodes(expression, codes, axis);
        }

        private bool IsExpressionExplosiveForAxis(FormulaExpression expression, Axis axis)
        {
            return expression.Scope.GetCellCode(axis).IsAll;
        }

        private void MakeExpressionUnexplosiveForAxis(FormulaExpression expression, Axis axis)
        {
            expression.Scope.SetCellCode(TableCellReferenceCode.Empty, axis);
        }

        private IEnumerable<FormulaExpression> ExplodeExpressionForCodes(FormulaExpression expression, IEnumerable<TableCellCodeInfo> codes, Axis axis)
        {
            // Materialized once so the emptiness check does not enumerate the source a second
            // time; the copies themselves are built lazily and afresh on each enumeration.
            IList<TableCellCodeInfo> cellCodes = codes as IList<TableCellCodeInfo> ?? codes.ToList();
            if (!cellCodes.Any())
            {
                return Enumerable.Empty<FormulaExpression>();
            }

            return CreateExpressionCopyForEachCode(expression, cellCodes, axis);
        }

        private IEnumerable<FormulaExpression> CreateExpressionCopyForEachCode(FormulaExpression expression, IEnumerable<TableCellCodeInfo> codes, Axis axis)
        {
            return codes.Select(code => CreateExpressionCopyForCode(expression, code, axis));
        }

        private FormulaExpression CreateExpressionCopyForCode(FormulaExpression expression, TableCellCodeInfo code, Axis axis)
        {
            FormulaExpression clonedExpression = _expressionFactory.CloneAsSingleExpression(expression);
            SetCellCodeForCellReferences(clonedExpression, code, clonedExpression.Scope.TableAlias, axis);
            return clonedExpression;
        }

        protected virtual void SetCellCodeForCellReferences(FormulaExpression expression, TableCellCodeInfo code, string tableAlias, Axis axis)
        {
            foreach (ITableCellReference reference in GetCellReferencesForTable(expression,tableAlias))
            {
                // References that already name a code on this axis are kept, so only open
                // positions are filled: with code A, a reference with an empty row gets A, and one
                // naming row B keeps B.
                if (reference.GetCellCode(axis) == TableCellReferenceCode.Empty)
                {
                    SetCellCodeForAxis(reference, code, axis);
                }
            }
        }

        private IEnumerable<ITableCellReference> GetCellReferencesForTable(FormulaExpression expression, string tableAlias)
        {
            // Prefix match on the alias, so references to any table whose alias starts with the
            // scope alias are included.
            return expression.GetCellReferences().Where(c => c.TableAlias.StartsWith(tableAlias));
        }

        private void SetCellCodeForAxis(ITableCellReference cellRef, TableCellCodeInfo code, Axis axis)
        {
            var cellCode = code.GetCellCode(GetTableCode(cellRef, axis));
            // An empty code for this table leaves the reference empty on the axis instead of
            // setting an empty code.
            if (cellCode == string.Empty)
            {
                return;
            }

            cellRef.SetCellCode(TableCellReferenceCode.Create(cellCode), axis);
        }

        private static TableCode GetTableCode(ITableCellReference cellRef, Axis axis)
        {
            // Sheet codes are looked up by table alias alone, but row and column codes by alias
            // plus the reference's sheet, so row or column codes can differ from one sheet to
            // another.
            return axis == Axis.Sheet ? new TableCode(cellRef.TableAlias) : new TableCode(cellRef.TableAlias,cellRef.Sheet.Code);
        }
    }
}
