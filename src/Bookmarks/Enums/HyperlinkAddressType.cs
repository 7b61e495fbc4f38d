/*
 * Two hyperlink target kinds: a web page or document, or a place in the document.
 */
namespace Bookmarks.Enums
{
    internal enum HyperlinkAddressType
    {
        WebPageOrDocument,
        PlaceInDocument
    }
}
