/*
 * Decides how a bookmark is drawn in the DevExpress rich edit control. From the bookmark's
 * rendering info it gives an optional background color, a marker type, a pen and a marker weight.
 */
using DevExpress.Xpf.RichEdit;

using Services.Presentation.Contracts;

using SuccincT.Options;

namespace GalveRia;


internal interface IBookmarkHighlightingResolutionService
{
    Option<string> GetBackgroundColor(BookmarkRenderingInfo renderingInfo);
    BookmarkMarkerType GetBookmarkMarkerType(BookmarkRenderingInfo renderingInfo);
    RichEditPen GetBookmarkMarkerPen(BookmarkRenderingInfo renderingInfo);
    int GetBookmarkMarkerWeight(BookmarkRenderingInfo renderingInfo);
}
