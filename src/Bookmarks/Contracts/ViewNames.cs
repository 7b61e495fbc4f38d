/*
 * Names of the cross-reference, bookmark-management and hyperlink dialog views; the @ prefix on
 * the first changes nothing, as that string has no escapes.
 */
namespace Bookmarks.Contracts
{
    public static class ViewNames
    {
        public const string InsertCrossReferenceDialogViewName = @"InsertCrossReferenceDialogView";
        public const string ManageBookmarksDialogViewName = "ManageBookmarksDialogView";
        public const string InsertHyperlinkDialogViewName = "InsertHyperlinkDialogView";
    }
}
