/*
 * Wraps one layout column and builds its rows in reading order. Rows of floating tables are
 * slotted in next to the column rows whose paragraphs surround them. The rows are built once in
 * the constructor and then owned by this wrapper.
 */
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class ColumnWrapper
    {
        public ColumnWrapper(Column column, AreaWrapper area)
        {
            Ensure.That(column, nameof(column)).IsNotNull();
            Ensure.That(area, nameof(area)).IsNotNull();

            Column = column;
            Area = area;
            Rows = GetColumnRowsIncludingFloatingTables(area.Area, column).ToList();
        }

        /// <summary>
        /// Placement rules, with strict comparisons throughout. For the first column of the area,
        /// tables ending before the first row's paragraph go in front. A table goes after row i
        /// when it starts after row i's paragraph and ends before row i+1's paragraph. For the last
        /// column, tables starting after the last row's paragraph are appended. Example: with rows
        /// at paragraphs 3 and 7, a table spanning paragraphs 4–5 lands after the row at 3. A table
        /// that matches none of these rules gets no rows here. An empty column yields an empty
        /// list.
        /// </summary>
        private IEnumerable<RowWrapper> GetColumnRowsIncludingFloatingTables(PageArea area, Column column)
        {
            var columnRowWrappers = new List<RowWrapper>();
            var floatingTables = area.FloatingTables.ToList();

            if (area.Columns.First == column)
            {
                var firstRow = column.Rows.First;

                if (firstRow != null)
                {
                    // ToList takes a snapshot, so Remove on floatingTables inside the loop does
                    // not alter the sequence being enumerated. Removing a placed table keeps it
                    // from being added a second time.
                    foreach (var floatingTable in floatingTables.ToList().Where(ft => ft.EndParagraphIndex < firstRow.Paragraph.Index))
                    {
                        columnRowWrappers.AddRange(GetFloatingTableRows(floatingTable));
                        floatingTables.Remove(floatingTable);
                    }
                }
            }

            // The loop stops one short because each step compares row i with row i+1; the last row
            // is added separately below.
            for (var i = 0; i < column.Rows.Count - 1; i++)
            {
                columnRowWrappers.Add(new RowWrapper(column.Rows[i], this));

                foreach (var floatingTable in floatingTables.ToList())
                {
                    if (floatingTable.StartParagraphIndex > column.Rows[i].Paragraph.Index && floatingTable.EndParagraphIndex < column.Rows[i + 1].Paragraph.Index)
                    {
                        columnRowWrappers.AddRange(GetFloatingTableRows(floatingTable));
                        floatingTables.Remove(floatingTable);
                    }
                }
            }

            var lastRow = column.Rows.Last;

            if (lastRow != null)
            {
                columnRowWrappers.Add(new RowWrapper(lastRow, this));

                if (area.Columns.Last == column)
                {
                    // Nothing is removed here, since no later step reads floatingTables.
                    foreach (var floatingTable in floatingTables.Where(ft => ft.StartParagraphIndex > lastRow.Paragraph.Index))
                    {
                        columnRowWrappers.AddRange(GetFloatingTableRows(floatingTable));
                    }
                }
            }

            return columnRowWrappers;
        }

        private IEnumerable<RowWrapper> GetFloatingTableRows(FloatingTableBox floatingTable)
        {
            // A floating table's rows come from the first column of the first area of its own
            // page. Each row is wrapped with this column as its owner.
            return floatingTable.Page.Areas.First.Columns.First.Rows.Select(r => new RowWrapper(r, this));
        }

        public Column Column { get; }
        public AreaWrapper Area { get; }
        public List<RowWrapper> Rows { get; }
        public PieceTable PieceTable => Area.PieceTable;
        public Rectangle Bounds => Column.Bounds;
    }
}
