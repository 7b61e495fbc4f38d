using System.Drawing;
using System.Linq;
using Common.Extensions;
using Common.Layout.Extensions;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using SuccincT.Options;

namespace Common.Layout
{
    /// <summary>
    /// Wraps a layout row together with its column. Scale and BoxesWidth are computed once in the
    /// constructor, so a later change to the row's runs is not reflected.
    /// </summary>
    public sealed class RowWrapper
    {
        public RowWrapper(Row row, ColumnWrapper column)
        {
            Ensure.That(row).IsNotNull(nameof(row));
            Ensure.That(column).IsNotNull(nameof(column));

            // Column must be assigned before CalculateScale runs, because GetRun reads PieceTable
            // through Column.
            Row = row;
            Column = column;

            // Scale must be set before CalculateWidth, which reads it.
            Scale = CalculateScale();
            // The cast truncates; a width of 44.9 becomes 44.
            BoxesWidth = (int)CalculateWidth();
        }

        public Row Row { get; }

        public ColumnWrapper Column { get; }

        public PieceTable PieceTable => Column.PieceTable;

        public Option<int> Scale { get; }

        public int BoxesWidth { get; }

        public Rectangle Bounds => Row.Bounds;

        /// <summary>
        /// The search steps back through column, then area, then page. It returns null only before
        /// the first row of the first page. This wrapper must be the same instance held in
        /// Column.Rows, since First() and IndexOf compare by reference.
        /// </summary>
        public RowWrapper TryFindPreviousRow()
        {
            // Earlier row in the same column.
            if (this != Column.Rows.First())
                return Column.Rows[Column.Rows.IndexOf(this) - 1];

            // This is the first row in the column.

            // Last row of the earlier column in the same area.
            if (Column != Column.Area.Columns.First())
                return Column.Area.Columns[Column.Area.Columns.IndexOf(Column) - 1].Rows.Last();

            // This is the first column in the area.

            // Last row of the last column of the earlier area in the same page.
            if (Column.Area != Column.Area.Page.Areas.First())
                return Column.Area.Page.Areas[Column.Area.Page.Areas.IndexOf(Column.Area) - 1].Columns.Last().Rows.Last();

            // This is the first area of the page.

            // Last row of the last column of the last area of the earlier page in the same document layout.
            if (Column.Area.Page != Column.Area.Page.DocumentLayout.Pages.First())
            {
                var documentLayout = Column.Area.Page.DocumentLayout;
                // Last() throws if the earlier page, area or column has no entries.
                return documentLayout.Pages[documentLayout.Pages.IndexOf(Column.Area.Page) - 1].Areas.Last()
                                .Columns.Last().Rows.Last();
            }

            // This is the first page of the layout.
            return null;
        }

        /// <summary>
        /// The search steps forward through column, then area, then page. It returns null only
        /// after the last row of the last page. This wrapper must be the same instance held in
        /// Column.Rows.
        /// </summary>
        public RowWrapper TryFindNextRow()
        {
            // Next row in the same column.
            if (this != Column.Rows.Last())
                return Column.Rows[Column.Rows.IndexOf(this) + 1];

            // This is the last row in the column.

            // First row of the next column in the same area.
            if (Column != Column.Area.Columns.Last())
                return Column.Area.Columns[Column.Area.Columns.IndexOf(Column) + 1].Rows.First();

            // This is the last column in the area.

            // First row of the first column of the next area in the same page.
            if (Column.Area != Column.Area.Page.Areas.Last())
                return Column.Area.Page.Areas[Column.Area.Page.Areas.IndexOf(Column.Area) + 1].Columns.First().Rows.First();

            // This is the last area of the page.

            // First row of the first column of the first area of the next page in the same document layout.
            if (Column.Area.Page != Column.Area.Page.DocumentLayout.Pages.Last())
            {
                var documentLayout = Column.Area.Page.DocumentLayout;
                // First() throws if the next page, area or column has no entries.
                return documentLayout.Pages[documentLayout.Pages.IndexOf(Column.Area.Page) + 1].Areas.First()
                                .Columns.First().Rows.First();
            }

            // This is the last page of the layout.
            return null;
        }

        /// <summary>
        /// Right-aligned rows and rows holding anything other than span boxes get no scale.
        /// Otherwise the result is Some only when exactly one distinct scale other than 100 occurs.
        /// A row entirely at 100 also yields None.
        /// </summary>
        private Option<int> CalculateScale()
        {
            var isNone = Row.Paragraph.Alignment == ParagraphAlignment.Right;
            if (isNone)
                return Option<int>.None();

            var contentBoxes = Row.GetContentBoxes();
            var isOnlyTextBoxes = contentBoxes.All(b => b.IsSpanBox());
            if (!isOnlyTextBoxes)
                return Option<int>.None();

            var scales = contentBoxes.Select(b => b.GetRun(PieceTable).Scale);
            // Scales 100, 150 and 150 give 150. Scales 120 and 150 give None.
            return scales.Where(s => s != 100).Distinct().TrySingle();
        }

        private float CalculateWidth()
        {
            // With a scale, the content widths are summed and scaled once: boxes 10 and 20 at
            // scale 150 give 30 * 150 / 100 = 45. Without one, each box is scaled by its own run,
            // and line-break boxes are included.
            return Scale.MatchResult(s => Row.GetContentBoxes().Sum(b => b.Bounds.Width) * s / 100f,
                                     () => Row.BoxesLogicalOrder.Sum(GetBoxWidth));
        }

        private float GetBoxWidth(Box box)
        {
            var run = box.GetRun(PieceTable);
            // A box of width 40 at scale 50 gives 20.
            return run.Scale == 100 ? box.Bounds.Width : box.Bounds.Width * run.Scale / 100f;
        }
    }
}
