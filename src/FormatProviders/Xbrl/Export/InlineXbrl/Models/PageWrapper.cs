/*
 * Wraps one layout page, linking it to its document wrapper and the shared piece table, and builds
 * an area wrapper for each area in page order.
 */
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class PageWrapper
    {
        /// <summary>
        /// documentLayout is not checked for null, unlike page and pieceTable, so a page can exist
        /// without a document wrapper.
        /// </summary>
        public PageWrapper(Page page, DocumentLayoutWrapper documentLayout, PieceTable pieceTable)
        {
            Ensure.That(page, nameof(page)).IsNotNull();
            Ensure.That(pieceTable, nameof(pieceTable)).IsNotNull();

            Page = page;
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
