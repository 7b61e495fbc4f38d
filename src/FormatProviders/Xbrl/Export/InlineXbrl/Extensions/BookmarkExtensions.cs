/*
 * Maps a tag bookmark to the first and last paragraphs it covers in a piece table, and forwards
 * anchor name checks to BookmarkEx. Both paragraph lookups search by log position. The end lookup
 * clamps to the document end, then steps back one paragraph when the end lands exactly on a
 * paragraph start.
 */
using Common.DevExpressExtensions;
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class BookmarkExtensions
    {
        public static bool IsAnchorBookmark(this XtraModel.Bookmark bookmark)
        {
            return BookmarkEx.IsAnchorBookmark(bookmark.Name);
        }
        public static string GetTagAnchorId(this XtraModel.Bookmark tagBookmark)
        {
            return BookmarkEx.GetTagAnchorId(tagBookmark.Name);
        }

        public static XtraModel.Paragraph GetStartParagraph(this XtraModel.Bookmark tagBookmark, XtraModel.PieceTable pieceTable)
        {
            var startParagraphIndex = pieceTable.Paragraphs.SearchByLogPosition(tagBookmark.Start);
            return pieceTable.Paragraphs[startParagraphIndex];
        }

        public static XtraModel.Paragraph GetEndParagraph(this XtraModel.Bookmark tagBookmark, XtraModel.PieceTable pieceTable)
        {
            // Clamp the end so the search stays inside the document when the bookmark reaches past
            // its last position.
            var tagBookmarkEnd = tagBookmark.NormalizedEnd > pieceTable.DocumentEndLogPosition
                ? pieceTable.DocumentEndLogPosition
                : tagBookmark.NormalizedEnd;
            var endParagraphIndex = pieceTable.Paragraphs.SearchByLogPosition(tagBookmarkEnd);
            var endParagraph = pieceTable.Paragraphs[endParagraphIndex];
            // An end equal to a paragraph's start means the bookmark stops just before that
            // paragraph, so the previous one is returned; e.g. an end of 20 with a paragraph
            // starting at 20 gives the paragraph before it.
            return endParagraph.LogPosition == tagBookmark.NormalizedEnd
                ? pieceTable.Paragraphs[endParagraph.Index - 1]
                : endParagraph;
        }
    }
}
