/*
 * Indexes the table-cell rows among a document's layout rows by table and then by cell, so a query
 * about one cell row can look at the other rows of the same cell. The index is built once in the
 * constructor. Each query finds the row's cell list and answers questions about position, row
 * count, remaining height or right indents. Any lookup throws when the row's cell was not among
 * the rows passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Layout.TableLayout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using MoreLinq;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    /// <summary>
    /// Contains information about table rows in the document.
    /// </summary>
    internal sealed class TableContext
    {
        /// <summary>
        /// Inner lists keep the rows in the order they had in the constructor's input, because
        /// GroupBy preserves that order.
        /// </summary>
        private readonly IDictionary<Table, Dictionary<TableCell, List<TableCellRow>>> _tableCellRowsByCellByTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableContext"/> class.
        /// </summary>
        /// <param name="rows">The collection of rows in the document.</param>
        public TableContext(IReadOnlyCollection<Row> rows)
        {
            Ensure.That(rows, nameof(rows)).IsNotNull();

            // One entry per distinct table view that owns at least one cell row.
            TableViewInfos = rows.OfType<TableCellRow>().Select(cr => cr.CellViewInfo.TableViewInfo).Distinct().ToReadOnly();
            _tableCellRowsByCellByTable = rows.OfType<TableCellRow>()
                .GroupBy(tcr => tcr.CellViewInfo.Cell.Table)
                .ToDictionary(g => g.Key, g => g.GroupBy(tcr => tcr.CellViewInfo.Cell).ToDictionary(sg => sg.Key, sg => sg.ToList()));
        }

        public IReadOnlyCollection<TableViewInfo> TableViewInfos { get; }

        public bool IsSingleRowInCell(TableCellRow tableCellRow)
        {
            return GetCellRows(tableCellRow).Count == 1;
        }

        public bool IsFirstRow(TableCellRow tableCellRow)
        {
            // The topmost row by Bounds.Top is first; when two rows tie, the earlier one in input
            // order wins.
            return GetCellRows(tableCellRow).MinBy(cr => cr.Bounds.Top).First() == tableCellRow;
        }

        public bool IsLastRow(TableCellRow tableCellRow)
        {
            // Unlike IsFirstRow, this uses input order rather than bounds.
            return GetCellRows(tableCellRow).Last() == tableCellRow;
        }

        /// <summary>
        /// Gives the height left for this row: the cell's bottom minus the top of the highest other
        /// row minus the other rows' heights. For a bottom of 200, other rows starting at 100 with
        /// heights 30 and 40, this is 200 - 100 - 70 = 30.
        /// </summary>
        public int GetLastCellHeight(TableCellRow tableCellRow)
        {
            var rows = GetCellRows(tableCellRow);
            if (rows.Count == 1) throw new InvalidOperationException("The cell must contain multiple rows.");

            var cellBounds = tableCellRow.CellViewInfo.TableViewInfo.GetCellBounds(tableCellRow.CellViewInfo);
            // Removes the given row so that only its siblings are measured.
            var otherRows = rows.Except(tableCellRow.Yield()).ToList();
            var firstRow = otherRows.MinBy(r => r.Bounds.Top).First();
            return cellBounds.Bottom - firstRow.Bounds.Top - otherRows.Sum(r => r.Bounds.Height);
        }

        public bool DoAllParagraphsInCellHaveSameRightIndent(TableCellRow tableCellRow)
        {
            // True only when every row in the cell shares one right indent.
            return GetCellRows(tableCellRow).Select(cr => cr.Paragraph.RightIndent).Distinct().Count() == 1;
        }

        /// <summary>
        /// The cell's top row; throws when the cell was not among the rows given to the constructor.
        /// </summary>
        public TableCellRow GetFirstCellRow(TableCell cell)
        {
            return _tableCellRowsByCellByTable[cell.Table][cell].MinBy(cr => cr.Bounds.Top).First();
        }

        private IReadOnlyList<TableCellRow> GetCellRows(TableCellRow tableCellRow)
        {
            var cell = tableCellRow.CellViewInfo.Cell;
            return _tableCellRowsByCellByTable[cell.Table][cell];
        }
    }
}
