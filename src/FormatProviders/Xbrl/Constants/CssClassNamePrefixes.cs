/*
 * Holds the short string prefixes for paragraph, span and scale class names.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class CssClassNamePrefixes
    {
        public const string Paragraph = "p";
        public const string Span = "s";
        public const string Scale = "sc";
    }
}
