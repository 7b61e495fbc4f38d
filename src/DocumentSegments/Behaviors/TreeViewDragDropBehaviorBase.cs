/*
 * Base for tree drag-and-drop behaviors. It subscribes weakly to ItemPrepared and hands each
 * prepared item container to the subclass's ItemAction, so per-item handlers follow containers as
 * they are created or reused.
 */
using DocumentSegments.ViewModels;
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace DocumentSegments.Behaviors
{
    internal abstract class TreeViewDragDropBehaviorBase : Behavior<RadTreeView>
    {
        protected abstract void ItemAction(RadTreeViewItem treeViewItem);

        protected override void OnAttached()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemPreparedEventArgs>.AddHandler(AssociatedObject, nameof(AssociatedObject.ItemPrepared), OnItemPrepared);
        }

        /// <summary>
        /// A reference comparison: true means the drop keeps the item under its current parent, so
        /// only its order changes.
        /// </summary>
        protected bool IsReorderOperationInTheSameParent(IRaSegmentItemViewModel draggedItem, IRaSegmentItemContainerViewModel dropTarget)
        {
            return draggedItem.Parent == dropTarget;
        }

        private void OnItemPrepared(object sender, RadTreeViewItemPreparedEventArgs e)
        {
            ItemAction(e.PreparedItem);
        }
    }
}
