/*
 * Creates a new RadDocumentEditor for the given document on every call.
 */
using Data.Interfaces;
using Telerik.Windows.Documents.Model;

namespace Data
{
    public class RadDocumentEditorFactory : IRadDocumentEditorFactory
    {
        public IDocumentEditor GetRadDocumentEditor(RadDocument document)
        {
            return new RadDocumentEditor(document);
        }
    }
}
