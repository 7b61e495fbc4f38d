/*
 * Declares one method that reads the text between two DevExpress positions, given a table cell, a
 * preparation context and a description flag, as a SplitTagDataTextResult.
 */
namespace Tagging
{
    using Contracts;

    using Data;

    using DevExpress.XtraRichEdit.API.Native;

    internal interface ITagValueLocationClarificationService
    {
        SplitTagDataTextResult GetSelectedRangeText(
            Document document,
            DevExpress.XtraRichEdit.API.Native.DocumentPosition startPosition,
            DevExpress.XtraRichEdit.API.Native.DocumentPosition endPosition,
            TaggingPreparationContext context,
            TableCell cell,
            bool shouldInsertDescription);
    }
}
