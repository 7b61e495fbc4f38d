/*
 * Creates DevExpress documents and document servers and exposes the X and Y DPI; a document can be
 * cloned into a new one or into an existing destination.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

namespace Data.Interfaces
{
    public interface IDocumentFactory
    {
        float DpiX { get; }

        float DpiY { get; }

        Document CreateDocument();

        RichEditDocumentServer CreateDocumentServer();

        Document CloneDocument(Document document);

        void CloneDocument(Document sourceDocument, Document destDocument);
    }
}
