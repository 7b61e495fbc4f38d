/*
 * Wraps one DevExpress layout page area with its owning page wrapper and the shared piece table,
 * and builds a ColumnWrapper for each of its columns.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;

namespace Common.Layout
{
    public sealed class AreaWrapper
    {
        public AreaWrapper(PageArea area, PageWrapper page, PieceTable pieceTable)
        {
            Ensure.That(area, nameof(area)).IsNotNull();
            Ensure.That(page, nameof(page)).IsNotNull();
            Ensure.That(pieceTable, nameof(pieceTable)).IsNotNull();

            Area = area;
            Page = page;
            PieceTable = pieceTable;
            // Area must already be set because each ColumnWrapper reads area.Area while it is
            // built. An area with no columns instead gets one column per floating table, taken
            // from the first column of the first area of that table's own page.
            Columns = area.Columns.IsNotEmpty() ? Area.Columns.Select(c => new ColumnWrapper(c, this)).ToList() : area.FloatingTables.Select(ft => new ColumnWrapper(ft.Page.Areas.First.Columns.First, this)).ToList();
        }

        public PageArea Area { get; }

        public PageWrapper Page { get; }

        public PieceTable PieceTable { get; }

        public List<ColumnWrapper> Columns { get; }

        public Rectangle Bounds => Area.Bounds;
    }
}
