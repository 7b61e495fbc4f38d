/*
 * Holds the two text direction keywords, ltr and rtl, as string constants.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class Direction
    {
        public const string LeftToRight = "ltr";
        public const string RightToLeft = "rtl";
    }
}
