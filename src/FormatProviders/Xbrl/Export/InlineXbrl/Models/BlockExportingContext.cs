/*
 * An immutable bundle describing one block during export: the block's container, its parent's
 * container, whether it is the parent's last child, and two bookmark collections.
 */
using DevExpress.XtraRichEdit.Model;
using System.Collections.Generic;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class BlockExportingContext
    {
        /// <summary>
        /// Neither container is checked for null and both are typed as object, so callers decide
        /// what they hold. The bookmark sequences are materialised once through ToReadOnly, and
        /// each tuple pairs a bookmark with a caller-defined flag.
        /// </summary>
        public BlockExportingContext(object blockContainer, object parentBlockContainer, bool isLastChildBlock, IEnumerable<(Bookmark, bool)> boundaryTagBookmarks, IEnumerable<Bookmark> notClosedTagBookmarks)
        {
            BlockContainer = blockContainer;
            ParentBlockContainer = parentBlockContainer;
            IsLastChildBlock = isLastChildBlock;
            BoundaryTagBookmarks = boundaryTagBookmarks.ToReadOnly();
            NotClosedTagBookmarks = notClosedTagBookmarks.ToReadOnly();
        }

        public object BlockContainer { get; }
        public object ParentBlockContainer { get; }
        public bool IsLastChildBlock { get; }
        public IReadOnlyCollection<(Bookmark, bool)> BoundaryTagBookmarks { get; }
        public IEnumerable<Bookmark> NotClosedTagBookmarks { get; }
    }
}
