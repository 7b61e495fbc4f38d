/*
 * Builds an IDocumentEditor for a given RadDocument.
 */
using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    public interface IRadDocumentEditorFactory
    {
        IDocumentEditor GetRadDocumentEditor(RadDocument document);
    }
}
