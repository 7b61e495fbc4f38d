/*
 * Holds the current DocumentEditorType as a plain settable property, with no logic of its own.
 */
using Services.Presentation.Contracts;
using Telerik.Windows.Documents.UI;

namespace Services.Presentation.DocumentEditorTypeService
{
    internal sealed class DocumentEditorTypeService : IDocumentEditorTypeService
    {
        public DocumentEditorType EditorType { get; set; }
    }
}
