/*
 * String constants naming the note-number and hyperlink insertion interaction dialogs.
 */
namespace Bookmarks.Contracts
{
    public static class InteractionDialogNames
    {
        public const string InsertNoteNumberDialogName = "InsertNoteNumber";
        public const string InsertHyperlinkDialogName = "InsertHyperlink";
    }
}
