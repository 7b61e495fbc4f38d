/*
 * Declares one operation that takes split tag text, a DevExpress document, date patterns and a
 * table cell.
 */
namespace Tagging
{
    using Data;

    using DevExpress.XtraRichEdit.API.Native;

    internal interface IComplexDatePositionClarificationService
    {
        void ClarifyTagDateTextLocation(
            SplitTagDataTextResult tagDataContainer,
            Document document,
            string[] datePatterns,
            TableCell cell);
    }
}
