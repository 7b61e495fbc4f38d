/*
 * The root of the layout wrapper tree. The constructor eagerly builds page, area, column and row
 * wrappers, and the same piece table is passed down to every level.
 */
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using System.Collections.Generic;
using System.Linq;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class DocumentLayoutWrapper
    {
        public DocumentLayoutWrapper(DocumentLayout documentLayout, PieceTable pieceTable)
        {
            Ensure.That(documentLayout, nameof(documentLayout)).IsNotNull();
            Ensure.That(pieceTable, nameof(pieceTable)).IsNotNull();

            DocumentLayout = documentLayout;
            // Each page receives this wrapper as its back-reference, so the whole tree is complete
            // once the constructor returns.
            Pages = documentLayout.Pages.Select(p => new PageWrapper(p, this, pieceTable)).ToList();
        }

        public DocumentLayout DocumentLayout { get; }
        public List<PageWrapper> Pages { get; }
    }
}
