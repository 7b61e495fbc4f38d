/*
 * Holds two per-inch resolutions, 72 and 96; 96 matches CSS pixels per inch.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class ScreenResolutions
    {
        public const float Default = 72f;
        public const float Standard = 96f;
    }
}
