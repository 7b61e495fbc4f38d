/*
 * Says whether a hyperlink leaves the document or targets a place within it.
 */
namespace Bookmarks.Contracts
{
    public enum HyperlinkAddressType
    {
        WebPageOrDocument,
        PlaceInDocument
    }
}
