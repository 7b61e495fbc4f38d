/*
 * Replaces regex matches and reports how many replacements were made.
 */
using System.Text.RegularExpressions;

namespace Common.Extensions {
    public static class RegexExtensions {
        public static (string, int) ReplaceAndCount(this Regex regex, string input, string replacement) {
            var count = 0;

            // The evaluator runs once per match, which makes count equal to the number of
            // replacements. Its return value is inserted literally, without $ substitutions.
            var result = regex.Replace(input, m => {
                count++;
                return replacement;
            });

            return (result, count);
        }
    }
}
