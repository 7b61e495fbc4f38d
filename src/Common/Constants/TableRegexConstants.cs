/*
 * Matches cell codes such as "r010", "c20" or "z1" in any letter case, but not right after a colon
 * or bracket.
 */
using System.Text.RegularExpressions;

namespace Common.Constants
{
    public static class TableRegexConstants
    {
        public static readonly Regex CellCodePart = new Regex(@"\b(?<!:|\[)(?:[a-z]?r|[csz])\d+(?:\b|_)(?!\.|-9])", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
