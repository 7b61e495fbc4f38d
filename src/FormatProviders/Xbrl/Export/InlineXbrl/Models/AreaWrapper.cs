/*
 * Wraps one layout page area, tying it to its page wrapper and the shared piece table, and builds
 * a column wrapper for each column; each column wrapper in turn builds its own row list.
 */
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class AreaWrapper
    {
        public AreaWrapper(PageArea area, PageWrapper page, PieceTable pieceTable)
        {
            Ensure.That(area, nameof(area)).IsNotNull();
            Ensure.That(page, nameof(page)).IsNotNull();
            Ensure.That(pieceTable, nameof(pieceTable)).IsNotNull();

            Area = area;
            Page = page;
            PieceTable = pieceTable;
            // When the area has no columns, one column wrapper is made for each floating table. It
            // uses the first column of the first area of that table's own page, so content held
            // only in floating tables still gets rows.
            Columns = area.Columns.IsNotEmpty() ? area.Columns.Select(c => new ColumnWrapper(c, this)).ToList() : 
                area.FloatingTables.Select(ft => new ColumnWrapper(ft.Page.Areas.First.Columns.First, this)).ToList();
        }

        public PageArea Area { get; }
        public PageWrapper Page { get; }
        public PieceTable PieceTable { get; }
        public List<ColumnWrapper> Columns { get; }
        public Rectangle Bounds => Area.Bounds;
    }
}
