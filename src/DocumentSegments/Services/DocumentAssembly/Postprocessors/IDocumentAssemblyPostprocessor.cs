/*
 * One processing step run on assembled DevExpress document content, with the source document.
 */
using Data;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal interface IDocumentAssemblyPostprocessor
    {
        void Process(Document content, IRatDocument sourceDocument);
    }
}
