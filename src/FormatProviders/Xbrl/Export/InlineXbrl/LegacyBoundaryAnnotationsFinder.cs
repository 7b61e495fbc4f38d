/*
 * Finds the tag bookmarks that span a pair of boundary paragraphs and tells, for each one, whether
 * it also closes at the second paragraph's end. Bookmarks starting at the first paragraph come
 * from the context's start-ordered list, and bookmarks ending at the second come from its
 * end-ordered list. The two sets are matched by tag anchor id, ignored ids are dropped, and the
 * result runs from the latest end to the earliest.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class LegacyBoundaryAnnotationsFinder : ILegacyBoundaryAnnotationsFinder
    {
        private readonly LegacyInlineXbrlExportingContext _context;

        public LegacyBoundaryAnnotationsFinder(LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        public IReadOnlyCollection<(Bookmark, bool)> GetBoundaryTagBookmarksHavingTextType(
            (Paragraph, Paragraph) boundaryParagraphs)
        {
            var tagBookmarksFromParagraphStart = GetTagBookmarksFromParagraphStart(boundaryParagraphs.Item1);
            var tagBookmarksFromParagraphEnd = GetTagBookmarksFromParagraphEnd(boundaryParagraphs.Item2);

            return GetTagBookmarks(tagBookmarksFromParagraphStart, tagBookmarksFromParagraphEnd);
        }

        /// <summary>
        /// Each start bookmark is paired with true when an end bookmark shares its anchor id, and
        /// more than one such end bookmark makes SingleOrDefault throw. For starts A (end 50) and B
        /// (end 30), with only A among the ends, the result is (A, true), (B, false).
        /// </summary>
        private IReadOnlyCollection<(Bookmark, bool)> GetTagBookmarks(
            IEnumerable<Bookmark> tagBookmarksFromParagraphStart, IEnumerable<Bookmark> tagBookmarksFromParagraphEnd)
        {
            return tagBookmarksFromParagraphStart
                .GroupJoin(
                    tagBookmarksFromParagraphEnd, bfps => bfps.GetTagAnchorId(), bfpe => bfpe.GetTagAnchorId(),
                    (bfps, bfpes) => (bfps, hasEnd: bfpes.SingleOrDefault() is not null))
                .Where(x => !_context.TagBookmarkStartIdsToIgnore.Contains(x.Item1.GetTagAnchorId()))
                .OrderByDescending(x => x.Item1.NormalizedEnd)
                .ToReadOnly();
        }

        /// <summary>
        /// SkipWhile and TakeWhile return only the first contiguous run of bookmarks starting
        /// exactly at the paragraph's start, so the list has to be grouped by start position.
        /// </summary>
        private IEnumerable<Bookmark> GetTagBookmarksFromParagraphStart(Paragraph paragraph)
        {
            return _context.TextTypeBookmarks
                .SkipWhile(b => b.NormalizedStart != paragraph.LogPosition)
                .TakeWhile(b => b.NormalizedStart == paragraph.LogPosition);
        }

        /// <summary>
        /// An end one past EndLogPosition also counts: a paragraph ending at 80 matches bookmarks
        /// ending at 80 or 81, taken as the first contiguous run in end order.
        /// </summary>
        private IEnumerable<Bookmark> GetTagBookmarksFromParagraphEnd(Paragraph paragraph)
        {
            return _context.TextTypeBookmarksOrderedByEndPosition
                .SkipWhile(b => b.NormalizedEnd != paragraph.EndLogPosition && b.NormalizedEnd != paragraph.EndLogPosition + 1)
                .TakeWhile(b => b.NormalizedEnd == paragraph.EndLogPosition || b.NormalizedEnd == paragraph.EndLogPosition + 1);
        }
    }
}
