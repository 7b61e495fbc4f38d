using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EnsureThat;

namespace TaxonomyParser
{
    /// <summary>
    /// This class abbreviates the file name in order to reduce the final output size. Words longer than four
    /// characters are shortened to three, except a few well-known words.
    /// </summary>
    public static class PathReducer
    {
        /// <summary>
        /// Whole words kept intact; the match is exact and case-sensitive.
        /// </summary>
        private static readonly IReadOnlyCollection<string> NonTrimmingWords = new[] { "Presentation", "Definition", "Types" };
        private const int MaxWordLength = 4;
        private const int ReducedWordLength = 3;

        /// <summary>
        /// Rejects null, empty or whitespace input; the directory and extension are kept unchanged
        /// and only the file name is shortened.
        /// </summary>
        public static string ReduceFileName(string filePath)
        {
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrWhiteSpace();

            var sb = new StringBuilder();

            var directoryName = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directoryName))
            {
                // Add the path
                sb.Append(directoryName);
                // Puts back the separator that GetDirectoryName strips.
                sb.Append(Path.DirectorySeparatorChar);
            }

            var fileName = Path.GetFileNameWithoutExtension(filePath);

            // Splits into capitalized words, lowercase runs, or single other characters, so
            // "AaaaaBb-x" gives "Aaaaa", "Bb", "-", "x"; an all-caps run like "AAAAA" splits into
            // single letters and stays whole.
            foreach (Match word in Regex.Matches(fileName, @"\p{Lu}\p{Ll}*|\p{Ll}+|."))
            {
                sb.Append(TrimWord(word.Value));
            }

            // Append the extension
            var fileExtension = Path.GetExtension(filePath);
            sb.Append(fileExtension);

            return sb.ToString();
        }

        /// <summary>
        /// Cuts only pieces longer than four characters, to their first three: "Aaaaa" becomes
        /// "Aaa", "Aaaa" stays.
        /// </summary>
        private static string TrimWord(string s)
        {
            if (NonTrimmingWords.Contains(s))
            {
                return s;
            }

            // A lowercase run also counts as a word, so "configuration" in a name would become
            // "con".
            if (s.Length > MaxWordLength)
            {
                return s.Substring(0, ReducedWordLength);
            }

            return s;
        }
    }
}
