/*
 * A 40-character length limit for Word bookmark names and for SEQ field identifiers.
 */
namespace Common.Constants
{
    public static class WordRestrictions
    {
        public const int BookmarkNameLength = 40;
        public const int SeqFieldIdLength = 40;
    }
}
