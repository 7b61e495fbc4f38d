/*
 * Decides whether a tag bookmark that starts in a given laid-out row can be exported as wrapping a
 * whole block, meaning a page area, a column or a row. It fails for overlapping anchors, for a
 * start and end on different pages, when the end row does not finish at the bookmark's end, and
 * for empty bookmarks. On success the result carries the end row's area, column or row wrapper
 * together with the bookmark.
 */
using System.Linq;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class TagAnnotationLocationValidator : ITagAnnotationLocationValidator
    {
        public TagAnnotationLocationValidator(InlineXbrlExportingContext context)
        {
            EnsureArg.IsNotNull(context, nameof(context));

            _context = context;
        }

        public ValidationLocationResult ValidateThatTagAnnotationWrapsSeveralBlocks(Bookmark tagBookmark, RowWrapper startRowWrapper, object blockContainer)
        {
            if (_context.IsOverlappingTagAnchor(tagBookmark.GetTagAnchorId()))
            {
                // Parts of tag can't be moved outside one single overlapped tag, so it isn't supposed to validate
                // about moving more that 1 block area for any overlapping tags
                return ValidationLocationResult.FailResult;
            }
    
            // Needs the context to hold the row where this bookmark ends, looked up by bookmark
            // name.
            RowWrapper endRowWrapper = _context.GetBookmarkEndRowsById(tagBookmark.Name);

            if (startRowWrapper.Column.Area.Page != endRowWrapper.Column.Area.Page || 
                !DoesRowEndWithAnnotation(endRowWrapper, tagBookmark) || 
                IsTagAnnotationEmpty(tagBookmark))
            {
                return ValidationLocationResult.FailResult;
            }

            // Area case: the start is the first row of its area's first column and the end is the
            // last row of its area's last column; for example, a start at area A's top and an end
            // at area B's bottom returns area B.
            if (startRowWrapper.Column.Area != endRowWrapper.Column.Area &&
                startRowWrapper.Column.Area.Columns.First().Rows.First() == startRowWrapper &&
                endRowWrapper.Column.Area.Columns.Last().Rows.Last() == endRowWrapper)
            {
                return new ValidationLocationResult(isValid: true, blockContainer: endRowWrapper.Column.Area, tagBookmark);
            }

            // Column case: the same first-row and last-row test, applied within columns.
            if (startRowWrapper.Column != endRowWrapper.Column &&
                startRowWrapper.Column.Rows.First() == startRowWrapper &&
                endRowWrapper.Column.Rows.Last() == endRowWrapper)
            {
                return new ValidationLocationResult(isValid: true, blockContainer: endRowWrapper.Column, tagBookmark);
            }

            // Otherwise the start and end must lie in one column and the caller's current
            // container must be a row wrapper, which gives a row-level block.
            if (startRowWrapper.Column != endRowWrapper.Column ||
                !(blockContainer is RowWrapper))
            {
                return ValidationLocationResult.FailResult;
            }

            return new ValidationLocationResult(
                isValid: true,
                blockContainer: endRowWrapper, 
                tagBookmark);
        }

        private bool DoesRowEndWithAnnotation(RowWrapper rowWrapper, Bookmark tagBookmark)
        {
            // A bookmark end equal either to the row's last position or to the next row's first
            // position counts as ending with this row; when there is no next row only the first
            // test applies.
            if (tagBookmark.NormalizedEnd == rowWrapper.Row.GetLastPosition(_context.PieceTable).LogPosition)
            {
                return true;
            }

            RowWrapper nextRow = rowWrapper.TryFindNextRow();

            return nextRow != null &&
                   tagBookmark.NormalizedEnd == nextRow.Row.GetFirstPosition(_context.PieceTable).LogPosition;
        }

        private static bool IsTagAnnotationEmpty(Bookmark tagBookmark)
        {
            // Equal normalized start and end mean the bookmark covers no content.
            return tagBookmark.NormalizedStart == tagBookmark.NormalizedEnd;
        }

        private readonly InlineXbrlExportingContext _context;
    }
}
