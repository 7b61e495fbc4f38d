/*
 * String helpers for case-insensitive containment, changing the first character, replacing one
 * occurrence, and matching search text against labels. ChangeFirstChar and ReplaceOccurrence hold
 * the shared logic. The public methods only supply the character transform or the
 * IndexOf/LastIndexOf lookup.
 */
using System;
using System.Linq;
using Common.Constants;
using static System.StringComparison;

namespace Common.Extensions {
    public static class StringExtensions {
        public static bool ContainsOrdinalIgnoreCase(this string first, string second)
            => first.IndexOf(second, OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// The result is the input with an underscore in front of it.
        /// </summary>
        public static string ToNcName(this string value) => "_" + value;
        
        public static string MakeSpacesNonBreaking(this string value) => value.Replace(" ", "\u00A0");

        public static string Into(this string s, Func<string, string> converter) => converter(s);

        public static string CapitalizeFirstChar(this string value) => ChangeFirstChar(value, char.ToUpper);

        public static string LowercaseFirstChar(this string value) => ChangeFirstChar(value, char.ToLower);

        public static string ReplaceFirstOccurrence(this string source, string substring, string replacement) =>
            ReplaceOccurrence(source, substring, source.IndexOf, replacement);

        public static string ReplaceLastOccurrence(this string source, string substring, string replacement) =>
            ReplaceOccurrence(source, substring, source.LastIndexOf, replacement);
        
        public static bool IsDash(this string s) => StringConstants.Dashes.Contains(s);

        /// <summary>
        /// The receiver is the search text. Blank search text matches every label. Otherwise the
        /// text is split on commas and spaces, and every token must appear in the label, ignoring
        /// case. "foo, bar" splits into "foo", "", "bar", and the empty token always matches
        /// because IndexOf of "" returns 0.
        /// </summary>
        public static bool DoesLabelContainSearchText(this string searchText, string label)
            => string.IsNullOrWhiteSpace(searchText) ||
               searchText.Split(new[] { ',', ' ' })
                   .All(label.ContainsOrdinalIgnoreCase);

        /// <summary>
        /// Throws for a null or empty string, since index 0 has to exist.
        /// </summary>
        private static string ChangeFirstChar(string value, Func<char, char> changeChar) {
            if (string.IsNullOrEmpty(value)) {
                throw new ArgumentException("String does not contain characters");
            }
            
            var chars = value.ToCharArray();
            chars[0] = changeChar(chars[0]);
            return new string(chars);
        }
        
        /// <summary>
        /// The lookup is passed as a method group bound to source and called with Ordinal
        /// comparison. If there is no occurrence, source is returned unchanged. For example,
        /// ReplaceLastOccurrence("a.b.c", ".", "-") gives "a.b-c".
        /// </summary>
        private static string ReplaceOccurrence(
            string source,
            string substring,
            Func<string, StringComparison, int> getSubstringIndex,
            string replacement) {
            var occurrenceIndex = getSubstringIndex(substring, Ordinal);
            if (occurrenceIndex < 0) {
                return source;
            }

            var beforeOccurrence = source.Substring(0, occurrenceIndex);
            var afterOccurrence = source.Substring(occurrenceIndex + substring.Length);
            return beforeOccurrence + replacement + afterOccurrence;
        }
    }
}
