/*
 * Wraps one layout column and lists its rows in reading order. Rows from the area's floating
 * tables are placed at the paragraph position where each table sits. The list is built inside the
 * constructor, while the owning AreaWrapper is still filling its Columns, so the page area is read
 * from area.Area.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;

namespace Common.Layout
{
    public sealed class ColumnWrapper
    {
        public ColumnWrapper(Column column, AreaWrapper area)
        {
            Ensure.That(column, nameof(column)).IsNotNull();
            Ensure.That(area, nameof(area)).IsNotNull();

            Column = column;
            Area = area;
            Rows = GetColumnRowsIncludingFloatingTables(area.Area, column).ToList();
        }

        public Column Column { get; }

        public AreaWrapper Area { get; }

        public List<RowWrapper> Rows { get; }

        public PieceTable PieceTable => Area.PieceTable;

        public Rectangle Bounds => Column.Bounds;

        //row with floating table is in one specific column, wrapper object of this column should also include rows with floatind tables
        private IEnumerable<RowWrapper> GetColumnRowsIncludingFloatingTables(PageArea area, Column column)
        {
            var columnRows = new List<RowWrapper>();
            // Working copy of the tables. A table is removed once its rows are placed so that a
            // later step does not add it again.
            var floatTables = area.FloatingTables.ToList();
            // Only the area's first column takes tables that end before its first row's paragraph.
            // For example, a table ending at paragraph 2 goes first when that row is in paragraph
            // 5.
            if (area.Columns.First == column)
            {
                var firstRow = column.Rows.First;
                if (firstRow != null)
                {
                    floatTables.ToList().Where(ft => ft.EndParagraphIndex < firstRow.Paragraph.Index).ToList().ForEach(ft =>
                    {
                        columnRows.AddRange(GetFloatingTableRows(ft));
                        floatTables.Remove(ft);
                    });
                }
            }

            // Stops one short because each row is compared with the next one. The last row is
            // added after the loop.
            for (var i = 0; i < column.Rows.Count - 1; i++)
            {
                columnRows.Add(new RowWrapper(column.Rows[i], this));
                floatTables.ToList().ForEach(ft =>
                {
                    // A table is inserted after row i only when its start and end paragraphs both
                    // lie strictly between the paragraphs of rows i and i+1.
                    if (ft.StartParagraphIndex > column.Rows[i].Paragraph.Index && ft.EndParagraphIndex < column.Rows[i + 1].Paragraph.Index)
                    {
                        columnRows.AddRange(GetFloatingTableRows(ft));
                        floatTables.Remove(ft);
                    }
                });
            }

            var lastRow = column.Rows.Last;
            if (lastRow != null)
            {
                columnRows.Add(new RowWrapper(lastRow, this));
                // Only the area's last column takes trailing tables whose start paragraph comes
                // after its last row's paragraph.
                if (area.Columns.Last == column)
                {
                    floatTables.Where(ft => ft.StartParagraphIndex > lastRow.Paragraph.Index).ToList().ForEach(ft =>
                    {
                        columnRows.AddRange(GetFloatingTableRows(ft));
                    });
                }
            }

            return columnRows;
        }

        private IEnumerable<RowWrapper> GetFloatingTableRows(FloatingTableBox floatingTable)
        {
            // A floating table's rows come from the first column of the first area of the table's
            // own page, wrapped with this column as owner.
            return floatingTable.Page.Areas.First.Columns.First.Rows.Select(r => new RowWrapper(r, this));
        }
    }
}
