/*
 * Corrects spacing inside one table of a document's subdocument.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Presentation.Contracts
{
    public interface ISpacingCorrectionService
    {
        void FixSpacingsInsideTables(Document document, SubDocument subDocument, Table table);
    }
}
