/*
 * Dialog names. nameof makes each value equal its identifier, so ManageBookmarks holds
 * "ManageBookmarks", the name the command looks up.
 */
namespace Bookmarks
{
    public static class InteractionDialogNames
    {
        public const string InsertCrossReference = nameof(InsertCrossReference);
        public const string InsertHyperlink = nameof(InsertHyperlink);
        public const string InsertNoteNumber = nameof(InsertNoteNumber);
        public const string InsertSequence = nameof(InsertSequence);
        public const string ManageBookmarks = nameof(ManageBookmarks);
    }
}
