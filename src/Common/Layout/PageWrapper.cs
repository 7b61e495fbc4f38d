/*
 * Wraps one layout page and keeps a link back to the document wrapper and the shared piece table.
 * It builds an AreaWrapper for each area of the page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;

namespace Common.Layout
{
    public sealed class PageWrapper
    {
        public PageWrapper(Page page, DocumentLayoutWrapper documentLayout, PieceTable pieceTable)
        {
            Ensure.That(page, nameof(page)).IsNotNull();
            Ensure.That(pieceTable, nameof(pieceTable)).IsNotNull();

            Page = page;
            // Set from a DocumentLayoutWrapper whose Pages list is still being built at this
            // point. Unlike page and pieceTable, it has no null check.
            DocumentLayout = documentLayout;
            PieceTable = pieceTable;
            Areas = page.Areas.Select(a => new AreaWrapper(a, this, pieceTable)).ToList();
        }

        public Page Page { get; }

        public DocumentLayoutWrapper DocumentLayout { get; }

        public PieceTable PieceTable { get; }

        public List<AreaWrapper> Areas { get; }

        public Rectangle Bounds => Page.Bounds;
    }
}
