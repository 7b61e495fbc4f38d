/*
 * Holds the DevExpress RichEditControl for the current document as a plain settable property.
 */
using DevExpress.Xpf.RichEdit;
using Services.Contracts.CurrentDocument;

namespace Services.CurrentDocument
{
    internal sealed class NewCurrentDocumentEditorService : INewCurrentDocumentEditorService
    {
        public RichEditControl CurrentDocumentEditor { get; set; }
    }
}
