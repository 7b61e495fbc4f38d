/*
 * Finds the tag bookmarks that sit on the outer edges of a block, given its first and last rows.
 * For each one it reports whether it also ends at the block's end. Start-edge bookmarks come from
 * the context's continuation bookmarks, and end-edge ones come from the same bookmarks ordered by
 * end position. The two lists are matched by tag anchor id. Ids the context says to ignore are
 * dropped. The result is ordered by bookmark end, latest first.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class BoundaryAnnotationsFinder : IBoundaryAnnotationsFinder
    {
        #region Fields

        private readonly InlineXbrlExportingContext _context;

        #endregion

        #region Constructors

        public BoundaryAnnotationsFinder(InlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        #endregion

        #region Methods

        public IReadOnlyCollection<(Bookmark tagBookmark, bool canHaveContent)> GetBoundaryTagBookmarksHavingTextType((RowWrapper firstRow, RowWrapper lastRow) boundaryRows)
        {
            return GetTagBookmarks(GetTagBookmarksFromRowStart(boundaryRows.firstRow.Row), GetTagBookmarksFromRowEnd(boundaryRows.lastRow.Row));
        }

        private IReadOnlyCollection<(Bookmark tagBookmark, bool canHaveContent)> GetTagBookmarks(IEnumerable<Bookmark> tagBookmarksFromParagraphStart, IEnumerable<Bookmark> tagBookmarksFromParagraphEnd)
        {
            // Every start-edge bookmark is kept. Its flag is true when one end-edge bookmark has
            // the same anchor id, and false when none does. SingleOrDefault throws if two end-edge
            // bookmarks share that id.
            return tagBookmarksFromParagraphStart
                    .GroupJoin(tagBookmarksFromParagraphEnd, bfps => bfps.GetTagAnchorId(), bfpe => bfpe.GetTagAnchorId(), (bfps, bfpes) => (bfps, bfpes.SingleOrDefault() != null))
                    .Where(x => !_context.TagBookmarkStartIdsToIgnore.Contains(x.bfps.GetTagAnchorId()))
                    .OrderByDescending(x => x.bfps.NormalizedEnd)
                    .ToReadOnly();
        }

        private IEnumerable<Bookmark> GetTagBookmarksFromRowStart(Row row)
        {
            DocumentLogPosition startPosition = row.GetFirstPosition(_context.PieceTable).LogPosition;

            // Takes the first contiguous run of bookmarks whose normalized start equals the row's
            // first position. If nothing matches, the result is empty.
            return _context.ContinuationBookmarks
                    .SkipWhile(b => b.NormalizedStart != startPosition)
                    .TakeWhile(b => b.NormalizedStart == startPosition);
        }

        private IEnumerable<Bookmark> GetTagBookmarksFromRowEnd(Row row)
        {
            DocumentLogPosition endPosition = row.GetLastPosition(_context.PieceTable).LogPosition;

            // An end matches the row's last position or the position right after it. For example,
            // a last position of 40 accepts ends of 40 and 41; the first contiguous run of such
            // ends is taken.
            return _context.ContinuationBookmarksOrderedByEndPosition
                    .SkipWhile(b => b.NormalizedEnd != endPosition && b.NormalizedEnd != endPosition + 1)
                    .TakeWhile(b => b.NormalizedEnd == endPosition || b.NormalizedEnd == endPosition + 1);
        }

        #endregion
    }
}
