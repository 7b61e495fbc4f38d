/*
 * Holds z-index levels, so cell borders at 2 stack above default content at 1.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class ZIndex
    {
        public const int Default = 1;
        public const int CellBorder = 2;
    }
}
