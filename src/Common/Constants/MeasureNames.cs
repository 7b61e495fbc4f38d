/*
 * Measure name for share counts, the lower-case "shares".
 */
namespace Common.Constants
{
    public static class MeasureNames
    {
        public const string Shares = "shares";
    }
}
