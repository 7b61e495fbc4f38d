/*
 * Forbids drops onto or beside the root hierarchy item and drops on empty tree space. It sets the
 * drop action to None during drag-over and again on preview-drop, so a drop cannot get through at
 * the moment of release. Both handlers register with handledEventsToo set to true, so they run
 * even after another handler has marked the event handled.
 */
namespace GalveRia.CalculationHierarchyPane.Behaviors
{
    using Base;

    using Calculations.Contracts.Models;

    using Common.Extensions;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.TreeView;
    using Telerik.Windows.DragDrop;

    internal sealed class CalculationHierarchyDisableDragOverAsideRootBehavior : CalculationHierarchyDragOverBehaviorBase
    {
        protected override void OnAttached()
        {
            DragDropManager.AddDragOverHandler(AssociatedObject, OnDragOver, true);
            DragDropManager.AddPreviewDropHandler(AssociatedObject, OnPreviewDrop, true);
        }

        protected override void OnDetaching()
        {
            DragDropManager.RemoveDragOverHandler(AssociatedObject, OnDragOver);
            DragDropManager.RemovePreviewDropHandler(AssociatedObject, OnPreviewDrop);
        }

        private void OnDragOver(object sender, DragEventArgs dragEventArgs)
        {
            TryGetDragDropOptions(dragEventArgs.Data).MatchExec(HandleDragOver);
        }

        private void HandleDragOver(TreeViewDragDropOptions options)
        {
            var isNearRoot = IsDraggingNearRoot(options);
            // Options are changed only when the target's data is the CalculationHierarchy root or
            // the inherited empty-space check matches. Otherwise the drag keeps whatever action it
            // already had.
            if (!isNearRoot && !IsDraggingOnEmptySpace(options)) return;

            // UpdateDragVisual refreshes the drag cue so that it shows the forbidden state.
            options.DropAction = DropAction.None;
            options.UpdateDragVisual();
        }

        private static bool IsDraggingNearRoot(TreeViewDragDropOptions options)
        {
            return options.DropTargetItem?.DataContext is CalculationHierarchy;
        }

        /// <summary>
        /// Running the same check at drop time stops a release that lands on the root or on empty
        /// space.
        /// </summary>
        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            OnDragOver(sender, e);
        }
    }
}
