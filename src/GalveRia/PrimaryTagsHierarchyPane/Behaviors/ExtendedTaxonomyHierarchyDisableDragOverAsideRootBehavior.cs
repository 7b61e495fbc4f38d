/*
 * Blocks drops beside the top-level node and into empty tree space. For marked extended-taxonomy
 * drags it sets the drop action to None, both while dragging over and at preview-drop time.
 */
using GalveRia.PrimaryTagsHierarchyPane.Behaviors.Base;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using TaxonomyData;
using static Common.Extensions.OptionExtensions;

namespace GalveRia.PrimaryTagsHierarchyPane.Behaviors
{
    internal sealed class ExtendedTaxonomyHierarchyDisableDragOverAsideRootBehavior : ExtendedTaxonomyHierarchyDragOverBehaviorBase
    {
        protected override void OnAttached()
        {
            // Registered with handledEventsToo, so the check still runs when another handler has
            // already marked the event handled.
            DragDropManager.AddDragOverHandler(AssociatedObject, OnDragOver, true);
            DragDropManager.AddPreviewDropHandler(AssociatedObject, OnPreviewDrop, true);
        }

        protected override void OnDetaching()
        {
            DragDropManager.RemoveDragOverHandler(AssociatedObject, OnDragOver);
            DragDropManager.RemovePreviewDropHandler(AssociatedObject, OnPreviewDrop);
        }

        private void OnDragOver(object sender, DragEventArgs dragEventArgs) =>
            TryGetDragDropOptions(dragEventArgs.Data).MatchExec(HandleDragOver);

        private void HandleDragOver(TreeViewDragDropOptions options)
        {
            if (!IsDraggingNearRoot(options) && !IsDraggingOnEmptySpace(options))
            {
                return;
            }

            options.DropAction = DropAction.None;
            options.UpdateDragVisual();
        }

        /// <summary>
        /// A node without ParentNode is the root; Before or After on it would create a sibling of
        /// the root, while Inside stays allowed.
        /// </summary>
        private static bool IsDraggingNearRoot(TreeViewDragDropOptions options) =>
            options.DropTargetItem?.DataContext is TaxonomyNode { ParentNode: null }
            && options.DropPosition != global::Telerik.Windows.Controls.DropPosition.Inside;

        /// <summary>
        /// Repeats the drag-over check just before the drop, so a forbidden position also cancels
        /// the actual drop.
        /// </summary>
        private void OnPreviewDrop(object sender, DragEventArgs e) => OnDragOver(sender, e);
    }
}
