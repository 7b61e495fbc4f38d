/*
 * Holds the CSS position keywords absolute and relative as string constants.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class Position
    {
        public const string Absolute = "absolute";
        public const string Relative = "relative";
    }
}
