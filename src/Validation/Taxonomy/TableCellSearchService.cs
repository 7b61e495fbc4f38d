/*
 * Resolves a cell reference from a validation rule to a TableCell in a document. It first picks
 * the table matching the reference's alias and sheet, then tries three lookups in order and takes
 * the first non-null: a tag anchor in the table's cell cache, a typed domain item for
 * typed-dimension-driven tables, and a Z-axis constraint whose label matches the cell code. Null
 * means either the table or the cell was not found.
 */
using EnsureThat;
using Data;
using Data.Enums;
using Data.Interfaces;
using Services.Contracts.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal sealed class TableCellSearchService : ITableCellSearchService
    {
        private readonly IValidationService _validationService;
        private readonly ITableCellValueService _cellValueService;
        public TableCellSearchService(IValidationService validationService, ITableCellValueService cellValueService)
        {
            Ensure.That(validationService).IsNotNull();
            Ensure.That(cellValueService).IsNotNull();
            _validationService = validationService;
            _cellValueService = cellValueService;
        }

        public TableCell FindCellByTableCellCode(ITableCellReference cellReference, IRatDocument document)
        {
            Ensure.That(cellReference).IsNotNull();
            Ensure.That(document).IsNotNull();

            ITableReference table = GetTable(cellReference.TableAlias, cellReference.Sheet.Code, document);
            if (table is null)
                return null;

            return GetCellFromAnchor(table, cellReference, document)
                ?? GetCellFromTypedDomainItemRow(table, cellReference, document)
                ?? GetCellFromZDimensionReference(table, cellReference);
        }

        /// <summary>
        /// Takes the first table with this code that is single-dimensional, sits on the requested
        /// sheet, or is reached through an empty sheet code as checked below.
        /// </summary>
        private ITableReference GetTable(string tableCode, string sheetCode, IRatDocument document)
        {
            return document.TableReferences.FindByTableCode(tableCode)
                                                                .FirstOrDefault(table => !table.IsMultiDimensional
                                                                                    || table.SheetCode == sheetCode
                                                                                        || DoesReferTableWithArtificialSheetCode(sheetCode, table));
        }

        /// <summary>
        /// An empty sheet code in the reference matches a table whose sheet code is the literal "Z
        /// AXIS:", compared ignoring case.
        /// </summary>
        private static bool DoesReferTableWithArtificialSheetCode(string sheetCode, ITableReference table)
        {
            return sheetCode == string.Empty && table.SheetCode.Equals("Z AXIS:", StringComparison.InvariantCultureIgnoreCase);
        }

        private TableCell GetCellFromAnchor(ITableReference table, ITableCellReference cellReference, IRatDocument document)
        {
            IDictionary<string, Data.ITagAnchor> tableCellReferenceCache = document.TableCellReferenceCache[table.TableCode];

            // The reference's own cell code is tried as the key first; only when that key is
            // absent is one rebuilt from the table's sheet code and the reference's row and column
            // codes.
            if (!TryFindAnchorByCellCode(cellReference.TableCellCode, tableCellReferenceCache, out Data.ITagAnchor anchor)
                && !TryFindAnchorByCellCode(ResolveTableCellCode(table, cellReference), tableCellReferenceCache, out anchor))
                return null; // Term does not reference tag in the table

            var cell = document.TableCells.GetCellByAnchorRef(anchor.Id);
            // The value type combines the document cell's data type with the anchor's XBRL type,
            // and the value is then read through the value service using the anchor id.
            var cellValueType = new TableCellValueType(cell.DataType, anchor.Data.Type);

            return new TableCell(anchor.Id, cellValueType, _cellValueService.GetCellValue(anchor.Id, cellValueType, document));
        }

        private bool TryFindAnchorByCellCode(string tableCellCode, IDictionary<string, Data.ITagAnchor> tableCache, out Data.ITagAnchor anchor)
        {
            return tableCache.TryGetValue(tableCellCode, out anchor);
        }

        private string ResolveTableCellCode(ITableReference table, ITableCellReference cellReference)
        {
            return CellCodeStringHelper.GetCodesString(table.SheetCode, cellReference.Row.Code, cellReference.Column.Code, true);
        }

        private TableCell GetCellFromTypedDomainItemRow(ITableReference table, ITableCellReference cellReference, IRatDocument document)
        {
            if (!table.IsTypedDimensionDriven)
                return null; // not typed dimension driven

            string rowLabel = cellReference.Row.Code;
            string colLabel = cellReference.Column.Code;

            // Typed domain items are keyed per table by row and column codes with an empty sheet
            // part, unlike the anchor key, which includes the table's sheet code.
            var compositeKey = CellCodeStringHelper.GetCodesString(string.Empty, rowLabel, colLabel, true);

            ITypedDomainItem typedDomainItem = document.TypedDomainItems.GetItemByTableCellCode(table.ReferenceId, compositeKey);

            if (typedDomainItem is null)
                return null; // Term does not reference tag in the table

            var cellValueType = new TableCellValueType(_validationService.GetTagDataType(typedDomainItem.TypeDefinition), typedDomainItem.TypeDefinition.BaseType);

            // The item's id becomes the cell id, and its element value is used as stored, so the
            // default threshold is kept.
            return new TableCell(typedDomainItem.Id.ToString(), cellValueType, new TableCellValue(typedDomainItem.ElementValue, cellValueType));
        }

        private TableCell GetCellFromZDimensionReference(ITableReference table, ITableCellReference cellReference)
        {
            var zAxisConstraint = table.Constraints.FirstOrDefault(c => c.Axis == Axis.Z && c.Label.Equals(cellReference.TableCellCode, StringComparison.OrdinalIgnoreCase));

            if (zAxisConstraint is null)
                return null; // Term does not reference tag in the table

            // The constraint's value is returned as a string cell; the id is a new GUID on every
            // call, so it differs between lookups of the same reference.
            return new TableCell(Guid.NewGuid().ToString(), TableCellValueType.StringType, new TableCellValue(zAxisConstraint.Value, TableCellValueType.StringType));
        }
    }
}
