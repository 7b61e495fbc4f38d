/*
 * Decides whether a tag bookmark must be split into continuation pieces when it is written at a
 * given paragraph. It must when the bookmark ends in another paragraph, or when a form feed
 * follows in the relevant text. It must also when the bookmark starts and ends in this paragraph
 * and the shared context marks its anchor as overlapping.
 */
using System.Linq;
using System.Text;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class LegacyContinuousTagResolver : ILegacyContinuousTagResolver
    {
        private readonly LegacyInlineXbrlExportingContext _context;

        public LegacyContinuousTagResolver(LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the overlap test applies only to a bookmark
        /// that starts and ends in this paragraph. Text "ab\fcd\fe" with pageBreakIndex 2 checks
        /// "cd\fe" and returns true.
        /// </summary>
        public bool DoTagsHaveContinuations(Paragraph paragraph, Bookmark tagBookmark, string text, int pageBreakIndex)
        {
            var paragraphWhereTagBookmarkIsEnded = tagBookmark.GetEndParagraph(_context.PieceTable);

            return paragraphWhereTagBookmarkIsEnded != paragraph ||
                   text.Substring(pageBreakIndex + 1).Contains('\f') ||
                   paragraphWhereTagBookmarkIsEnded == tagBookmark.GetStartParagraph(_context.PieceTable) &&
                   _context.IsOverlappingTagAnchor(tagBookmark.GetTagAnchorId());
        }

        public bool DoTagsHaveContinuations(Paragraph paragraph, Bookmark tagBookmark, RunIndex startRunIndex, RunIndex endRunIndex)
        {
            var paragraphWhereTagBookmarkIsEnded = tagBookmark.GetEndParagraph(_context.PieceTable);

            if (paragraphWhereTagBookmarkIsEnded != paragraph)
            {
                return true;
            }

            var text = GetText(startRunIndex, endRunIndex);

            // A single trailing form feed is not a continuation: "ab\f" gives false here, while
            // "a\fb" gives true.
            if (text.Contains('\f') && !text.EndsWith('\f'.ToString()))
            {
                return true;
            }

            return paragraphWhereTagBookmarkIsEnded == tagBookmark.GetStartParagraph(_context.PieceTable) &&
                   _context.IsOverlappingTagAnchor(tagBookmark.GetTagAnchorId());
        }

        /// <summary>
        /// Concatenates the plain text of text runs from firstRunIndex to endRunIndex inclusive.
        /// Other run kinds are skipped, and reading stops before the first paragraph run.
        /// </summary>
        private string GetText(RunIndex firstRunIndex, RunIndex endRunIndex)
        {
            var stringBuilder = new StringBuilder();

            for (var runIndex = firstRunIndex; runIndex <= endRunIndex; runIndex++)
            {
                var run = _context.PieceTable.Runs[runIndex];

                if (run is ParagraphRun)
                {
                    break;
                }

                if (run is TextRun textRun)
                {
                    stringBuilder.Append(textRun.GetPlainText(_context.PieceTable.TextBuffer));
                }
            }

            return stringBuilder.ToString();
        }
    }
}
