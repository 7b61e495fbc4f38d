/*
 * Holds a single constant, the list counter name index, for legacy styles.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class LegacyStyles
    {
        public const string ListCounterName = "index";
    }
}
