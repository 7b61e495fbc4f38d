/*
 * Selects or clears tag anchors. Its start and end calls mark the span of an editor selection
 * change.
 */
using System.Collections.Generic;
using Data;

namespace Services.Presentation.Contracts
{
    public interface ITagAnchorSelectionService
    {
        void Select(IReadOnlyCollection<ScrollSelectionData> anchors);
        void StartEditorSelectionChanging();
        void EndEditorSelectionChanging();
        void ClearSelection();
    }
}
