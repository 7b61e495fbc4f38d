/*
 * Expands a table cell reference whose row, column or sheet is marked IsAll into concrete cell
 * references, with FormulaFiller.Comma parts joining them. Codes come from the cell codes cache:
 * row-or-column codes when the row or column is IsAll, sheet codes when the sheet is IsAll, and
 * their cross product when both apply. Each combination is applied to a clone of the original
 * reference. Row-or-column codes that fail that axis's filter against the document are dropped.
 * The result is sorted by sheet, row and column code, and a reference with nothing to expand is
 * returned alone.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class CellReferenceExploder : ICellReferenceExploder
    {
        private readonly IFormulaFilterProcessor _formulaFilterProcessor;
        private readonly ITableCellCodesCache _cellCodesCache;
        private readonly IRatDocument _document;

        public CellReferenceExploder(
            IFormulaFilterProcessor formulaFilterProcessor, 
            ITableCellCodesCache cellCodesCache, 
            IRatDocument document)
        {
            Ensure.That(formulaFilterProcessor, nameof(formulaFilterProcessor)).IsNotNull();
            Ensure.That(cellCodesCache, nameof(cellCodesCache)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            _formulaFilterProcessor = formulaFilterProcessor;
            _cellCodesCache = cellCodesCache;
            _document = document;
        }

        public IEnumerable<IFormulaPart> Explode(ITableCellReference cellReference)
        {
            // Materialized once so the emptiness check and the explosion loop share one
            // enumeration of the cache lookups.
            List<CellExplosionInfo> codes = GetCodesForExplosion(cellReference).ToList();

            if (!codes.Any())
            {
                // No part is IsAll, so the unchanged reference is the only formula part.
                return cellReference.Yield();
            }

            return ExplodeToCommaSeparatedListOfCellReferences(cellReference, codes);
        }

        private IEnumerable<CellExplosionInfo> GetCodesForExplosion(ITableCellReference cellRef)
        {
            var codesXorYCodes = GetCodesXorYCodes(cellRef).ToList();
            var codesZList = GetZCodes(cellRef).ToList();

            // With only one kind of code each becomes a one-sided info; with both, every
            // row-or-column code is paired with every sheet code, so 3 row codes and 2 sheet codes
            // give 6 infos.
            if (!codesXorYCodes.Any())
            {
                return codesZList.Select(z => new CellExplosionInfo(null, z));
            }

            if (!codesZList.Any())
            {
                return codesXorYCodes.Select(xOrY => new CellExplosionInfo(xOrY, null));
            }

            return codesXorYCodes.SelectMany(xOrY => codesZList, (xOrY, z) => new CellExplosionInfo(xOrY, z));
        }

        private IEnumerable<TableCellCodeInfo> GetCodesXorYCodes(ITableCellReference cellRef)
        {
            // Row is checked before column, so when both are IsAll only the Axis.X codes are
            // fetched and the column stays as it is.
            if (cellRef.Row.IsAll)
            {
                return _cellCodesCache.GetRowOrColumnCellCodesForTableCode(GetTableCodeForExplosion(cellRef, Axis.X), cellRef.Sheet, Axis.X);
            }
            if (cellRef.Column.IsAll)
            {
                return _cellCodesCache.GetRowOrColumnCellCodesForTableCode(GetTableCodeForExplosion(cellRef, Axis.Y), cellRef.Sheet, Axis.Y);
            }
            return Enumerable.Empty<TableCellCodeInfo>();
        }

        private string GetTableCodeForExplosion(ITableCellReference cellRef, Axis axis)
        {
            // When the axis code has a filter whose scope carries a table alias, that alias is
            // used; otherwise the reference's own alias is used.
            return cellRef.GetCellCode(axis).Filter?.Scope.TableAlias ?? cellRef.TableAlias;
        }

        private IEnumerable<TableCellCodeInfo> GetZCodes(ITableCellReference cellRef)
        {
            // Sheet codes are looked up only for an IsAll sheet, and always by the reference's own
            // table alias, ignoring any filter scope.
            if (!cellRef.Sheet.IsAll)
            {
                return Enumerable.Empty<TableCellCodeInfo>();
            }

            return _cellCodesCache.GetSheetCellCodesForTableCode(cellRef.TableAlias);
        }

        private IEnumerable<IFormulaPart> ExplodeToCommaSeparatedListOfCellReferences(
            ITableCellReference cellReferenceToExplode, 
            IEnumerable<CellExplosionInfo> codes)
        {
            // Sorting runs before the join, so the comma filler sits between references already in
            // sheet, row, column order.
            return OrderByCellCode(ExplodeCellReference(cellReferenceToExplode, codes))
                .Join<IFormulaPart>(() => FormulaFiller.Comma);
        }
        
        private IEnumerable<ITableCellReference> ExplodeCellReference(
            ITableCellReference cellReferenceToExplode, 
            IEnumerable<CellExplosionInfo> codes)
        {
            var explodedCellReferencesForCode = new List<ITableCellReference>();

            foreach (CellExplosionInfo code in codes)
            {
                // Each combination starts from a clone of the original reference, and the setters
                // below act on that clone.
                ITableCellReference explodedCellReference = (ITableCellReference) cellReferenceToExplode.Clone();

                // The sheet is set first because the row-or-column code below is resolved with the
                // clone's sheet code.
                if (code.ZCode != null)
                {
                    var tableCode = new TableCode(cellReferenceToExplode.TableAlias);
                    explodedCellReference.Sheet = TableCellReferenceCode.Create(code.ZCode.GetCellCode(tableCode));
                }

                if (code.XorYCode != null)
                {
                    // Repeats the choice made in GetCodesXorYCodes: an IsAll row means Axis.X
                    // codes, otherwise Axis.Y.
                    var axis = cellReferenceToExplode.Row.IsAll ? Axis.X : Axis.Y;
                    FormulaExpression filter = cellReferenceToExplode.GetCellCode(axis).Filter;

                    // A code failing the filter drops the whole combination, so the clone is not
                    // added even when its sheet code was already set.
                    if (!IsFilterSatisfied(code.XorYCode, axis, filter, _document))
                    {
                        continue;
                    }

                    // Without a sheet code in this combination, the sheet code carried over from
                    // the original reference is used.
                    var tableCode = new TableCode(cellReferenceToExplode.TableAlias, explodedCellReference.Sheet.Code);
                    var cellCode = TableCellReferenceCode.Create(code.XorYCode.GetCellCode(tableCode));

                    explodedCellReference.SetCellCode(cellCode, axis);
                }

                explodedCellReferencesForCode.Add(explodedCellReference);
            }

            return explodedCellReferencesForCode;
        }

        private bool IsFilterSatisfied(TableCellCodeInfo code, Axis axis, FormulaExpression filter, IRatDocument document)
        {
            // A missing filter counts as satisfied, so every code on an unfiltered axis is kept.
            return filter == null || _formulaFilterProcessor.IsFilterSatisfied(filter, code, axis, document);
        }

        private IEnumerable<ITableCellReference> OrderByCellCode(IEnumerable<ITableCellReference> explodedParts)
        {
            // Gives the exploded references a fixed order independent of the order the cache
            // returned the codes in.
            return explodedParts
                .OrderBy(c => c.Sheet.Code)
                .ThenBy(c => c.Row.Code)
                .ThenBy(c => c.Column.Code);
        }
    }
}
