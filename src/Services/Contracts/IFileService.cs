/*
 * Imports a file of a SupportedFileType, either into a new DevExpress Document that is returned or
 * into a document server that the caller supplies.
 */
using Data;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit;

namespace Services.Contracts
{
    public interface IFileService
    {
        Document Import(string fileToImport, SupportedFileType fileType);
        void Import(string fileToImport, SupportedFileType fileType, IRichEditDocumentServer documentServer);
    }
}
