/*
 * Unwraps a field in place and keeps the content between its markers. The end marker and the start
 * marker are removed from their paragraphs. A bookmark end directly before the end marker and a
 * bookmark start directly after the start marker are removed along with them.
 */
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class FieldRangeStartExtensions
    {
        public static void ReplaceByInnerText(this FieldRangeStart fieldRangeStart)
        {
            RemoveAnnotationRangeEnd(fieldRangeStart);
            RemoveAnnotationRangeStart(fieldRangeStart);
        }

        /// <summary>
        /// Does nothing when the field has no end marker, in which case only the start marker is
        /// removed. The parent is cast to Paragraph, so a marker held by any other element throws.
        /// </summary>
        private static void RemoveAnnotationRangeEnd(AnnotationRangeStart fieldRangeStart)
        {
            if (fieldRangeStart.End == null)
            {
                return;
            }

            var paragraph = (Paragraph) fieldRangeStart.End.Parent;

            if (fieldRangeStart.End.PreviousSibling is BookmarkRangeEnd)
            {
                var previousBookmarkRangeEnd = (BookmarkRangeEnd) fieldRangeStart.End.PreviousSibling;
                paragraph.Inlines.Remove(previousBookmarkRangeEnd);
            }

            paragraph.Inlines.Remove(fieldRangeStart.End);

            paragraph.InvalidateAssociatedBoxesLayout();
        }

        private static void RemoveAnnotationRangeStart(Inline fieldRangeStart)
        {
            var paragraph = (Paragraph) fieldRangeStart.Parent;

            if (fieldRangeStart.NextSibling is BookmarkRangeStart)
            {
                var nextBookmarkRangeStart = (BookmarkRangeStart) fieldRangeStart.NextSibling;
                paragraph.Inlines.Remove(nextBookmarkRangeStart);
            }

            paragraph.Inlines.Remove(fieldRangeStart);

            paragraph.InvalidateAssociatedBoxesLayout();
        }
    }
}
