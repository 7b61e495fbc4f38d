/*
 * Builds and reads bookmark names that tell anchor and suppression bookmarks apart by fixed
 * prefixes. Every bookmark that has neither prefix counts as content. An anchor name is its prefix
 * followed by the anchor id, and a suppression name is its prefix followed by a Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.DevExpressExtensions
{
    public static class BookmarkEx
    {
        const string AnchorBookmarkPrefix = "_RA_";
        const string SuppressionBookmarkPrefix = "_SR_";

        public static string GetAnchorBookmarkName(this string tagAnchorId) => AnchorBookmarkPrefix + tagAnchorId;
        public static string GetSuppressionBookmarkName(Guid id) => $"{SuppressionBookmarkPrefix}{id}";

        public static bool IsAnchorBookmark(this Bookmark bookmark) => IsAnchorBookmark(bookmark.Name);
        public static bool IsSuppressionBookmark(this Bookmark bookmark) => IsSuppressionBookmark(bookmark.Name);
        public static bool IsContentBookmark(this Bookmark bookmark) => IsContentBookmark(bookmark.Name);
        public static string GetTagAnchorId(this Bookmark tagBookmark) => GetTagAnchorId(tagBookmark.Name);
        /// <summary>
        /// For a bookmark that is not an anchor, the id is empty and the result is false.
        /// </summary>
        public static bool TryGetTagAnchorId(this Bookmark bookmark, out string anchorId)
        {
            anchorId = bookmark.IsAnchorBookmark() ? bookmark.GetTagAnchorId() : string.Empty;
            return !string.IsNullOrWhiteSpace(anchorId);
        }

        public static bool IsAnchorBookmark(string bookmarkName) => bookmarkName.StartsWith(AnchorBookmarkPrefix);
        public static bool IsSuppressionBookmark(string bookmarkName) => bookmarkName.StartsWith(SuppressionBookmarkPrefix);
        public static bool IsContentBookmark(string bookmarkName) => !IsAnchorBookmark(bookmarkName) && !IsSuppressionBookmark(bookmarkName);
        /// <summary>
        /// The name must have a non-blank segment after the prefix, or ElementAt throws. Example:
        /// "_RA_42" splits into "", "RA", "42", and blanks are dropped, so element 1 is "42"; for
        /// "_RA_a_b" the result is only "a".
        /// </summary>
        public static string GetTagAnchorId(string bookmarkName) => SplitBookmarkName(bookmarkName).ElementAt(1);

        static IEnumerable<string> SplitBookmarkName(string bookmarkName) =>
            bookmarkName.Split('_').Select(np => np.Trim()).Where(np => !string.IsNullOrWhiteSpace(np));
    }
}
