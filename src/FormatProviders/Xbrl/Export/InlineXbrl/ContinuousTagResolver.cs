/*
 * Decides whether a tag bookmark continues past a given row, using the context's caches of start
 * and end rows keyed by bookmark name.
 */
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class ContinuousTagResolver : IContinuousTagResolver
    {
        #region Fields

        private readonly InlineXbrlExportingContext _context;

        #endregion

        #region Constructors

        public ContinuousTagResolver(InlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        #endregion

        #region Methods

        public bool DoTagsHaveContinuations(RowWrapper row, Bookmark tagBookmark)
        {
            RowWrapper lastRowByBookmarkEndId = _context.GetBookmarkEndRowsById(tagBookmark.Name);

            // Rows are compared by reference, so the cached wrapper instances must be the ones
            // passed in. The result is true when the bookmark's end row is another row. When this
            // row is the end row, it is true only if the bookmark also starts here and its anchor
            // id is overlapping; && binds before ||.
            return !ReferenceEquals(lastRowByBookmarkEndId, row) ||
                    ReferenceEquals(_context.BookmarkStartRowsById[tagBookmark.Name], lastRowByBookmarkEndId) &&
                    _context.IsOverlappingTagAnchor(tagBookmark.GetTagAnchorId());
        }

        #endregion
    }
}
