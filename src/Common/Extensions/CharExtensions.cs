/*
 * Classifies a character as numeric text: a digit, a parenthesis, or any character whose string
 * form StringConstants.Dashes contains.
 */
namespace Common.Extensions
{
    using System;
    using System.Linq;

    using Common.Constants;

    public static class CharExtensions
    {
        public static bool IsNumericChar(this char c)
        {
            return char.IsDigit(c) || c == '(' || c == ')' || StringConstants.Dashes.Contains(c.ToString());
        }
    }
}
