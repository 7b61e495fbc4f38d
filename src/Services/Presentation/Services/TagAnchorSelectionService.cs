/*
 * Manages the multi-range selection of the current rich edit editor. Select clears the editor's
 * selections and then adds a range for each selection item, skipping any item that touches a range
 * already chosen. Callers bracket a selection change by publishing the changing and changed events
 * through the event aggregator, with a null payload.
 */
namespace Services.Presentation.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.Xpf.RichEdit;
    using EnsureThat;
    using Prism.Events;
    using global::Services.Contracts.CurrentDocument;
    using global::Services.Presentation.Contracts;
    using global::Services.Presentation.Contracts.Events;

    internal sealed class TagAnchorSelectionService : ITagAnchorSelectionService
    {
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly IEventAggregator _eventAggregator;

        public TagAnchorSelectionService(
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            IEventAggregator eventAggregator)
        {
            Ensure.That(newCurrentDocumentEditorService, nameof(newCurrentDocumentEditorService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _eventAggregator = eventAggregator;
        }

        public void Select(IReadOnlyCollection<ScrollSelectionData> selectionItems)
        {
            RichEditControl editor = _newCurrentDocumentEditorService.CurrentDocumentEditor;
            // With no editor there is no selection to change, so even the clear below is skipped.
            if (editor == null)
            {
                return;
            }

            // Clearing first makes the new items replace the old selection instead of adding to
            // it.
            ClearSelection();

            foreach (ScrollSelectionData selectionItem in selectionItems)
            {
                SelectItem(editor, selectionItem);
            }
        }

        public void StartEditorSelectionChanging()
        {
            _eventAggregator.GetEvent<EditorSelectionChangingEvent>().Publish(null);
        }

        public void EndEditorSelectionChanging()
        {
            _eventAggregator.GetEvent<EditorSelectionChangedEvent>().Publish(null);
        }

        public void ClearSelection()
        {
            _newCurrentDocumentEditorService.CurrentDocumentEditor.Document.Selections.Clear();
        }

        private static void SelectItem(RichEditControl editor, ScrollSelectionData selectionItem)
        {
            // The range length is the end offset minus the start offset, so an item from 10 to 25
            // gives a range of length 15 starting at 10.
            var newSelection = editor.Document.CreateRange(selectionItem.StartPosition, (selectionItem.EndPosition.ToInt() - selectionItem.StartPosition.ToInt()));

            // An item whose start or end falls inside an existing selection is dropped. After 10
            // to 25 is selected, an item from 20 to 30 is skipped.
            if (editor.Document.Selections.Any(s => s.Contains(newSelection.Start) || s.Contains(newSelection.End)))
            {
                return;
            }

            editor.Document.Selections.Add(newSelection);
        }
    }
}
