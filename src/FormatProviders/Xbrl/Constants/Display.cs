/*
 * Holds the CSS display keywords none, inline-block and flex as string constants.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class Display
    {
        public const string None = "none";
        public const string InlineBlock = "inline-block";
        public const string Flex = "flex";
    }
}
