/*
 * Compares two ranges by their normalized start and end positions instead of their Start and End.
 */
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;

namespace Common.DevExpressExtensions
{
    public static class DocumentRangeExtensions
    {
        public static bool IsEqual(this DocumentRange range, DocumentRange otherRange)
        {
            // Both arguments must be NativeDocumentRange instances; otherwise the cast throws
            // InvalidCastException.
            var normalizedStart = ((NativeDocumentRange)range).NormalizedStart;
            var otherNormalizedStart = ((NativeDocumentRange)otherRange).NormalizedStart;

            var normalizedEnd = ((NativeDocumentRange)range).NormalizedEnd;
            var otherNormalizedEnd = ((NativeDocumentRange)otherRange).NormalizedEnd;

            return (normalizedStart == otherNormalizedStart) && (normalizedEnd == otherNormalizedEnd);
        }
    }
}
