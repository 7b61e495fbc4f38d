/*
 * Builds the rendering info for one bookmark of a document under a chosen highlighting mode.
 */
using DevExpress.XtraRichEdit.API.Native;
using Data;

namespace Services.Presentation.Contracts
{
    public interface IBookmarkRenderingInfoCreationService
    {
        BookmarkRenderingInfo CreateBookmarkRenderingInfo(IRatDocument document, Bookmark bookmark, BookmarkHighlightingMode bookmarkHighlightingMode);
    }
}
