/*
 * Shrinks a document range so it no longer starts or ends with whitespace, and returns the
 * narrowed range.
 */
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;

namespace Tagging
{
    internal sealed class TrimDocumentRangeService : ITrimDocumentRangeService
    {
        private static readonly Regex NewLineRegex = new Regex("\\r\\n", RegexOptions.Compiled);

        public NativeDocumentRange TrimRange(DocumentRange range, Document document)
        {
            var text = document.GetText(range);

            var textTrimmedAtStart = text.TrimStart();
            var trimmedAtStart = text.Substring(0, text.Length - textTrimmedAtStart.Length);
            var newLinesAtStartCount = NewLineRegex.Matches(trimmedAtStart).Count;
            // Each \r\n pair in the trimmed whitespace is counted once, not twice. For leading "
            // \r\n" the start therefore moves 3 positions, not 4.
            var startTrimCount = text.Length - textTrimmedAtStart.Length - newLinesAtStartCount;

            var trimmedText = textTrimmedAtStart.TrimEnd();
            var trimmedAtEnd = textTrimmedAtStart.Substring(trimmedText.Length, textTrimmedAtStart.Length - trimmedText.Length);
            var newLinesAtEndCount = NewLineRegex.Matches(trimmedAtEnd).Count;
            // The same rule applies to trailing whitespace: " \r\n" shortens the range by 2.
            var endTrimCount = textTrimmedAtStart.Length - trimmedText.Length - newLinesAtEndCount;

            var nativeRange = (NativeDocumentRange)range;

            return (NativeDocumentRange)document.CreateRange(
                nativeRange.NormalizedStart.ToInt() + startTrimCount,
                range.Length - startTrimCount - endTrimCount);
        }
    }
}
