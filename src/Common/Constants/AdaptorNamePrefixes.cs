/*
 * Adaptor name prefix strings; the marker is private and appears only joined to a prefix.
 */
namespace Common.Constants
{
    public static class AdaptorNamePrefixes
    {
        private const string AdaptorMarker = ":Adaptor>";
        public const string ExcelNamedRange = "excelNamedRange";
        /// <summary>
        /// Joined at compile time into "excelNamedRange:Adaptor&gt;".
        /// </summary>
        public const string ExcelNamedRangeAdaptor = ExcelNamedRange + AdaptorMarker;
    }
}
