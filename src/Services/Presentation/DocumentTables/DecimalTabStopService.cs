/*
 * Applies decimal tab stop edits to a set of table cells in one document and hands the per-cell
 * work to the injected cell service. Each public method goes through Execute, which clears the
 * selection and keeps only cells that lie in a single fixed-width grid column. If no such cell
 * remains, it returns NoCellsFromFixedColumnsFound. Otherwise the remaining cells are narrowed by
 * a per-operation filter and edited one by one inside an undo group opened on the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using Telerik.Windows.Documents.Model;

namespace Services.Presentation.DocumentTables
{
    internal sealed class DecimalTabStopService :
        Contracts.DocumentTables.IDecimalTabStopService
    {
        private readonly ITableCellDecimalTabStopService _cellDecimalTabStopService;

        public DecimalTabStopService(ITableCellDecimalTabStopService cellDecimalTabStopService)
        {
            Ensure.That(cellDecimalTabStopService, "cellDecimalTabStopService").IsNotNull();

            _cellDecimalTabStopService = cellDecimalTabStopService;
        }

        // Public methods

        public Contracts.DocumentTables.TableCellStopUpdateResult Align(IEnumerable<TableCell> cells, RadDocument document, double decimalTabStopCentimeters)
        {
            // The caller gives the stop in centimeters, which is converted to points here; empty
            // cells (see IsEmptyCell) are skipped.
            return Execute(cells, document, cell => _cellDecimalTabStopService.Align(cell, decimalTabStopCentimeters * Common.Constants.Constants.CentimeterToPointFactor), DoesCellHaveContent);
        }

        public Contracts.DocumentTables.TableCellStopUpdateResult Remove(IEnumerable<TableCell> cells, RadDocument document)
        {
            // Every fixed-column cell is processed, including empty ones.
            return Execute(cells, document, _cellDecimalTabStopService.Remove, (_ => true));
        }

        public Contracts.DocumentTables.TableCellStopUpdateResult RemoveLeadingTabs(IEnumerable<TableCell> cells, RadDocument document, bool shouldRightAlignCell)
        {
            // Only cells whose every paragraph begins with a tab are touched.
            return Execute(cells, document, cell => _cellDecimalTabStopService.RemoveLeadingTabs(cell, shouldRightAlignCell), DoesCellStartWithTab);
        }

        // Private methods

        private Contracts.DocumentTables.TableCellStopUpdateResult Execute(IEnumerable<TableCell> cells, RadDocument document, Action<TableCell> action, Func<TableCell, bool> filter)
        {
            Ensure.That(cells, "cells").IsNotNull();
            Ensure.That(document, "document").IsNotNull();

            ClearDocumentSelection(document);

            var cellsFromFixedColumns = FilterCellsFromFixedColumns(cells);

            if (!cellsFromFixedColumns.Any())
            {
                return Contracts.DocumentTables.TableCellStopUpdateResult.NoCellsFromFixedColumnsFound;
            }

            var editor = new RadDocumentEditor(document);
            editor.BeginUndoGroup();

            // The filter is lazy, so each cell is tested just before its action runs, not all up
            // front.
            var cellsWithContent = cellsFromFixedColumns.Where(filter);
            foreach (var cell in cellsWithContent)
            {
                action(cell);
            }

            editor.EndUndoGroup();

            return Contracts.DocumentTables.TableCellStopUpdateResult.Success;
        }

        private void ClearDocumentSelection(RadDocument document)
        {
            document.Selection.Clear();
        }

        private IReadOnlyCollection<TableCell> FilterCellsFromFixedColumns(IEnumerable<TableCell> cells)
        {
            return cells.Where(IsCellFromFixedColumn).ToReadOnly();
        }

        private static bool IsCellFromFixedColumn(TableCell cell)
        {
            // A cell spanning several columns has no single column width, so it is never treated
            // as fixed.
            if (cell.HasColumnSpan)
                return false;

            // This relies on the nesting cell, then row, then table.
            var table = (Table)cell.Parent.Parent;

            var hasColumnIndex = table.Grid.Columns.Count > cell.GridColumnIndex;
            // A grid column index past the table's grid, or a missing width, excludes the cell.
            if (hasColumnIndex)
            {
                var columnWidth = table.GetGridColumnWidth(cell.GridColumnIndex);
                if (columnWidth == null)
                    return false;

                return columnWidth.Type == TableWidthUnitType.Fixed;
            }

            return false;
        }

        private static bool DoesCellStartWithTab(TableCell cell)
        {
            // All returns true when there are no paragraphs, so such a cell passes this filter.
            return cell.EnumerateChildrenOfType<Paragraph>().All(DoesParagraphStartWithTab);
        }

        private static bool DoesParagraphStartWithTab(Paragraph paragraph)
        {
            // An empty paragraph, or one whose first inline is not a Span, yields false through
            // the null-conditional chain.
            var firstInline = paragraph.Inlines.First as Span;

            return firstInline?.Text.StartsWith(Telerik.Windows.Documents.Layout.FormattingSymbolLayoutBox.TAB) ?? false;
        }

        private static bool DoesCellHaveContent(TableCell cell)
        {
            return !IsEmptyCell(cell);
        }

        private static bool IsEmptyCell(TableCell cell)
        {
            var paragraphs = cell.Blocks.OfType<Paragraph>().ToList();

            // A cell counts as empty only when its single child is one empty paragraph; two empty
            // paragraphs count as content.
            return
                cell.Children.Count == 1 &&
                paragraphs.Count == 1 &&
                paragraphs.First().IsEmpty;
        }
    }
}
