/*
 * Scrolls the current rich edit editor to a selection item by moving the caret to the item's start
 * position and scrolling the caret into view.
 */
namespace Services.Presentation.Services
{
    using Data;
    using DevExpress.Xpf.RichEdit;
    using EnsureThat;
    using global::Services.Contracts.CurrentDocument;
    using global::Services.Presentation.Contracts;

    internal sealed class TagAnchorLocationService : ITagAnchorLocationService
    {
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;

        public TagAnchorLocationService(INewCurrentDocumentEditorService newCurrentDocumentEditorService)
        {
            Ensure.That(newCurrentDocumentEditorService, nameof(newCurrentDocumentEditorService)).IsNotNull();

            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
        }

        public void Locate(ScrollSelectionData selectionItem)
        {
            RichEditControl editor = _newCurrentDocumentEditorService.CurrentDocumentEditor;

            // With no editor open there is nothing to scroll, so the call does nothing.
            if (editor == null)
            {
                return;
            }

            // Only the start is used; the end position plays no part in scrolling.
            editor.Document.CaretPosition = selectionItem.StartPosition;
            editor.ScrollToCaret();
        }
    }
}
