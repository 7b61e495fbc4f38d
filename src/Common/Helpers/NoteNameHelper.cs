/*
 * Converts between a note name and its range name, which adds a prefix and turns spaces into
 * underscores.
 */
namespace Common.Helpers
{
    public static class NoteNameHelper
    {
        public const string LegacyNotePrefix = "_RANote";
        public const string NotePrefix = "RAPNote";
        /// <summary>
        /// Leaves room for the prefix so the whole range name fits the bookmark name length.
        /// </summary>
        public static readonly int NoteNameMaxLength = Constants.WordRestrictions.BookmarkNameLength - NotePrefix.Length;

        public static string ToAnnotationRangeName(string noteName)
            => NotePrefix + noteName.Replace(' ', '_');

        /// <summary>
        /// Example: "RAPNoteMy_note" gives "My note".
        /// </summary>
        public static string FromAnnotationRangeName(string annotationRangeName)
            => annotationRangeName.Substring(NotePrefix.Length).Replace('_', ' ');
    }
}
