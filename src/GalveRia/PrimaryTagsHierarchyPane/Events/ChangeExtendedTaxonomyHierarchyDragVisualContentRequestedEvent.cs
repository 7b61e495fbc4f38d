/*
 * Domain event carrying a drag payload and whether the cursor is over an editor, used to request
 * which drag visual content is shown.
 */
using Common.Events;

namespace GalveRia.PrimaryTagsHierarchyPane.Events
{
    internal sealed class ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent : IDomainEvent
    {
        public ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent(object draggedData, bool isEditor)
        {
            DraggedData = draggedData;
            IsEditor = isEditor;
        }

        public object DraggedData { get; }

        public bool IsEditor { get; }
    }
}
