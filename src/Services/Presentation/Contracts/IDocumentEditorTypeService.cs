/*
 * Exposes the Telerik document editor type for reading and writing.
 */
using Telerik.Windows.Documents.UI;

namespace Services.Presentation.Contracts
{
    public interface IDocumentEditorTypeService
    {
        DocumentEditorType EditorType { get; set; }
    }
}
