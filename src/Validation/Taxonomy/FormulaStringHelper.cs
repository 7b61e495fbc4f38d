/*
 * Replaces the percent-escaped tokens for curly braces and parentheses in a string with the
 * literal characters, rejecting null input.
 */
using EnsureThat;

namespace Validation.Taxonomy
{
    internal static class FormulaStringHelper
    {
        public static string UnescapeBrackets(string source)
        {
            Ensure.That(source, "source")
                .IsNotNull();

            return source.Replace("%07B", "{").Replace("%07D", "}").Replace("%028", "(").Replace("%029", ")");
        }
    }
}
