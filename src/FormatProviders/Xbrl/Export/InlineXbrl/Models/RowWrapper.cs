/*
 * Wraps one layout row together with its column and works out, once at construction, a shared
 * character scale and the row's effective content width, then walks the page, area, column and row
 * hierarchy to reach neighbouring rows. Scale is derived first because the width calculation reads
 * it. Both neighbour searches step one position within the current level and climb to the next
 * outer level only at a boundary. FindPreviousRow throws at the document's first row, while
 * TryFindNextRow returns null at its last row.
 */
using System;
using System.Drawing;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class RowWrapper
    {
        public RowWrapper(Row row, ColumnWrapper column)
        {
            Ensure.That(row, nameof(row)).IsNotNull();
            Ensure.That(column, nameof(column)).IsNotNull();

            Row = row;
            Column = column;

            // Must run before CalculateWidth, which matches on Scale; the float width is then
            // truncated toward zero, so 79.9 becomes 79.
            Scale = CalculateScale();
            BoxesWidth = (int) CalculateWidth();
        }

        public Row Row { get; }

        public ColumnWrapper Column { get; }

        public PieceTable PieceTable => Column.PieceTable;

        public Option<int> Scale { get; }

        public int BoxesWidth { get; }

        public Rectangle Bounds => Row.Bounds;

        /// <summary>
        /// Steps back one row in the column, else takes the last row of the previous column, then
        /// of the previous area's last column, then of the previous page's last area and column.
        /// IndexOf locates this wrapper in the parent lists, so it must be the same instance those
        /// lists hold.
        /// </summary>
        public RowWrapper FindPreviousRow()
        {
            if (this != Column.Rows.First()) return Column.Rows[Column.Rows.IndexOf(this) - 1];
            if (Column != Column.Area.Columns.First())
                return Column.Area.Columns[Column.Area.Columns.IndexOf(Column) - 1].Rows.Last();
            if (Column.Area != Column.Area.Page.Areas.First())
                return Column.Area.Page.Areas[Column.Area.Page.Areas.IndexOf(Column.Area) - 1].Columns.Last().Rows
                    .Last();
            if (Column.Area.Page != Column.Area.Page.DocumentLayout.Pages.First())
                return Column.Area.Page.DocumentLayout.Pages[Column.Area.Page.DocumentLayout.Pages.IndexOf(Column.Area.Page) - 1].Areas
                    .Last().Columns.Last().Rows.Last();
            throw new InvalidOperationException("Previous row was not found.");
        }

        /// <summary>
        /// Mirrors FindPreviousRow going forward (first row of the next column, area or page) but
        /// returns null instead of throwing after the document's last row.
        /// </summary>
        public RowWrapper TryFindNextRow()
        {
            if (this != Column.Rows.Last()) return Column.Rows[Column.Rows.IndexOf(this) + 1];
            if (Column != Column.Area.Columns.Last())
                return Column.Area.Columns[Column.Area.Columns.IndexOf(Column) + 1].Rows.First();
            if (Column.Area != Column.Area.Page.Areas.Last())
                return Column.Area.Page.Areas[Column.Area.Page.Areas.IndexOf(Column.Area) + 1].Columns.First().Rows.First();
            if (Column.Area.Page != Column.Area.Page.DocumentLayout.Pages.Last())
                return Column.Area.Page.DocumentLayout.Pages[Column.Area.Page.DocumentLayout.Pages.IndexOf(Column.Area.Page) + 1].Areas
                    .First().Columns.First().Rows.First();
            return null;
        }

        /// <summary>
        /// Yields no scale for right-aligned paragraphs or when any content box is not a span box;
        /// otherwise it keeps the distinct run scales other than 100 and expects exactly one.
        /// Scales 100, 80, 80 give 80, while 80 and 90 give none.
        /// </summary>
        private Option<int> CalculateScale()
        {
            if (Row.Paragraph.Alignment == ParagraphAlignment.Right) return Option<int>.None();
            var boxes = Row.GetContentBoxes();
            if (!boxes.All(b => b.IsSpanBox())) return Option<int>.None();

            return boxes.Select(b => b.GetRun(PieceTable).Scale).Where(s => s != 100).Distinct().TrySingle();
        }

        private float CalculateWidth()
        {
            // With a shared scale, the content box widths are summed and scaled once: 40 + 60 at
            // 80 gives 80. Without one, each box in logical order is scaled by its own run.
            return Scale.MatchResult(s => Row.GetContentBoxes().Sum(b => b.Bounds.Width) * s / 100f,
                () => Row.BoxesLogicalOrder.Sum(GetBoxWidth));
        }

        private float GetBoxWidth(Box box)
        {
            var run = box.GetRun(PieceTable);
            // A run at 100 keeps its width as is; otherwise a box 50 wide at scale 120 counts as
            // 60.
            if (run.Scale == 100) return box.Bounds.Width;
            return box.Bounds.Width * run.Scale / 100f;
        }
    }
}
