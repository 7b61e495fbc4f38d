/*
 * Contract for splitting a document into a sequence of documents, with one method for RichEdit
 * documents and one for Telerik RadDocument.
 */
using System.Collections.Generic;

using DevExpress.XtraRichEdit.API.Native;

using Telerik.Windows.Documents.Model;

namespace DocumentSegments.Contracts
{
    public interface IDocumentSplitter
    {
        IEnumerable<Document> Split(Document document);

        IEnumerable<RadDocument> SplitLegacy(RadDocument document);
    }
}
