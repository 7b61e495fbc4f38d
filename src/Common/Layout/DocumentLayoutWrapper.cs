/*
 * Wraps a whole DevExpress document layout as a tree of page, area, column and row wrappers
 * sharing one piece table. Every row of the document is also offered as a single flat collection.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;

namespace Common.Layout
{
    public sealed class DocumentLayoutWrapper
    {
        public DocumentLayoutWrapper(DocumentLayout documentLayout, PieceTable pieceTable)
        {
            Ensure.That(documentLayout, nameof(documentLayout)).IsNotNull();
            Ensure.That(pieceTable, nameof(pieceTable)).IsNotNull();

            DocumentLayout = documentLayout;
            Pages = documentLayout.Pages.Select(p => new PageWrapper(p, this, pieceTable)).ToList();
            // Flattened page by page, then area, column and row, so the rows keep the order in
            // which the tree holds them.
            Rows = Pages.SelectMany(p => p.Areas).SelectMany(a => a.Columns).SelectMany(c => c.Rows).ToReadOnly();
        }

        public DocumentLayout DocumentLayout { get; }

        public List<PageWrapper> Pages { get; }

        public IReadOnlyCollection<RowWrapper> Rows { get; }
    }
}
