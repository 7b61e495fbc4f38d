/*
 * Holds two-letter language codes and two sets that group them by alphabet and by spell-checking
 * cost. Lookups are case-sensitive, so "BG" is in neither set.
 */
using System.Collections.Generic;

namespace Common.Constants
{
    public static class LanguageCodes
    {
        public const string Bulgarian = "bg";

        public const string Basque = "eu";

        public const string Greek = "el";

        public const string Maltese = "mt";

        public static ISet<string> NonLatinAlphabetBased = new HashSet<string>(new[]
        {
            Bulgarian,
            Greek
        });

        public static ISet<string> HeavyweightForSpellChecking = new HashSet<string>(new[]
        {
            Basque,
            Greek,
            Maltese
        });
    }
}
