/*
 * Orders strings that share a text prefix by the integer value of their trailing digits instead of
 * character by character, and falls back to case-insensitive ordinal comparison when either string
 * has no such split.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Sql.Services
{
    internal sealed class CodeComparer : IComparer<string>
    {
        public static IComparer<string> Instance { get; } = new CodeComparer();

        /// <summary>
        /// The lazy first group takes the shortest prefix and the second takes every trailing
        /// digit: "Row12" splits into "Row" and "12", "12" splits into "1" and "2" because the
        /// prefix needs one character, and "Row" does not match.
        /// </summary>
        private static readonly Regex SplitRegex = new Regex(@"^(.+?)(\d+)$", RegexOptions.Compiled);

        public int Compare(string x, string y)
        {
            // Equal strings or two nulls give 0, and a null sorts before any non-null string.
            if (x == y)
                return 0;

            if (x == null)
                return -1;

            if (y == null)
                return 1;

            var xMatch = SplitRegex.Match(x);
            if (!xMatch.Success)
                return String.Compare(x, y, StringComparison.OrdinalIgnoreCase);

            var yMatch = SplitRegex.Match(y);
            if (!yMatch.Success)
                return String.Compare(x, y, StringComparison.OrdinalIgnoreCase);

            var textResult = String.Compare(
                xMatch.Groups[1].Value,
                yMatch.Groups[1].Value,
                StringComparison.OrdinalIgnoreCase);
            if (textResult == 0)
            {
                // Equal prefixes compare numerically, so "Row2" sorts before "Row10" because 2 -
                // 10 = -8.
                return
                    int.Parse(xMatch.Groups[2].Value) -
                    int.Parse(yMatch.Groups[2].Value);
            }

            return textResult;
        }
    }
}
