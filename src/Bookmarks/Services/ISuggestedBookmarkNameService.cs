/*
 * Suggests a bookmark name from a DevExpress document's selection, limited by a maximum length.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Bookmarks.Services
{
    internal interface ISuggestedBookmarkNameService
    {
        string GetSuggestedBookmarkNameFromDocumentSelection(Document document, int maxLength);
    }
}
