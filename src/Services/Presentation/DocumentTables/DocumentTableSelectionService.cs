/*
 * Turns a Telerik document selection into the table cells and rows it covers. Each selection range
 * is classified by its range type. A whole-table range yields every cell of the table, a row range
 * yields every cell of that row, and a cell or same-paragraph range yields the single cell at its
 * start position. Results from all ranges are concatenated, and rows are derived from the cells'
 * parent rows.
 */
namespace Services.Presentation.DocumentTables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Extensions;
    using EnsureThat;
    using global::Services.Presentation.Contracts.DocumentTables;
    using Telerik.Windows.Documents.Layout;
    using Telerik.Windows.Documents.Model;
    using Telerik.Windows.Documents.Selection;

    internal sealed class DocumentTableSelectionService : IDocumentTableSelectionService
    {
        public IEnumerable<TableCell> GetSelectedTableCells(DocumentSelection selection)
        {
            Ensure.That(selection, nameof(selection)).IsNotNull();

            // ToList runs the per-range lookups once, so the caller gets a fixed list. Cells
            // covered by two ranges appear twice.
            return selection.Ranges.SelectMany(GetSelectedTableCells).ToList();
        }

        public IEnumerable<TableCell> GetSelectedTableCells(SelectionRange range)
        {
            Ensure.That(range, nameof(range)).IsNotNull();

            switch (range.RangeType)
            {
                case SelectionRangeType.Table:
                    return GetAllTableCells(range);
                case SelectionRangeType.TableRow:
                    return GetAllTableRowCells(range);
                case SelectionRangeType.TableCell:
                // A caret or text selection inside one paragraph counts as a single-cell
                // selection. Outside a table it yields no cells.
                case SelectionRangeType.SameParagraph:
                    return GetTableCell(range);
                default:
                    throw new InvalidOperationException("Unknown SelectionRangeType");
            }
        }

        public IEnumerable<TableRow> GetSelectedTableRows(DocumentSelection selection)
        {
            Ensure.That(selection, nameof(selection)).IsNotNull();

            // Distinct collapses the cells of one row, so selecting three cells in a row yields
            // that row once.
            return GetSelectedTableCells(selection).Select(c => c.Row).Distinct();
        }

        private static IEnumerable<TableCell> GetAllTableCells(SelectionRange range)
        {
            // The start position may sit outside the table box, so the end position's table box is
            // tried next.
            return (range.StartPosition.GetCurrentTableBox() ?? range.EndPosition.GetCurrentTableBox()).AssociatedTable
                .EnumerateChildrenOfType<TableCell>();
        }

        private static IEnumerable<TableCell> GetAllTableRowCells(SelectionRange range)
        {
            return range.StartPosition.GetCurrentTableRowBox().AssociatedTableRow.Cells;
        }

        private static IEnumerable<TableCell> GetTableCell(SelectionRange range)
        {
            return range.StartPosition.GetCurrentTableCellBox()?.AssociatedTableCell.Yield() ?? Enumerable.Empty<TableCell>();
        }
    }
}
