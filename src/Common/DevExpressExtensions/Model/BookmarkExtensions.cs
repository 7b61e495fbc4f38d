/*
 * Lets a rich-edit model Bookmark be passed straight to BookmarkEx by its name, both for the
 * anchor test and for reading a tag's anchor id.
 */
using System;
using DevExpress.XtraRichEdit.Model;

namespace Common.DevExpressExtensions.Model
{
    public static class BookmarkExtensions
    {
        public static Boolean IsAnchorBookmark(this Bookmark bookmark)
        {
            return BookmarkEx.IsAnchorBookmark(bookmark.Name);
        }

        public static string GetTagAnchorId(this Bookmark tagBookmark)
        {
            return BookmarkEx.GetTagAnchorId(tagBookmark.Name);
        }
    }
}
