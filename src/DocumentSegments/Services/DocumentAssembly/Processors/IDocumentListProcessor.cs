/*
 * Processes a document against a collection of section numbering lists.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal interface IDocumentListProcessor
    {
        void Process(AbstractNumberingListCollection sectionNumberingLists, Document document);
    }
}
