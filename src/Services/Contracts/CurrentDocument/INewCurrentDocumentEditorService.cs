/*
 * Holds the currently active DevExpress RichEditControl in a settable property.
 */
using DevExpress.Xpf.RichEdit;

namespace Services.Contracts.CurrentDocument
{
    public interface INewCurrentDocumentEditorService
    {
        RichEditControl CurrentDocumentEditor { get; set; }
    }
}
