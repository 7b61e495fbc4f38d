/*
 * Extends the drag-over base so that subclasses can hook into each tree item container. When
 * attached, it subscribes through WeakEventManager to the tree view's ItemPrepared event and
 * passes every prepared container to the abstract HandleItemPrepared. It also offers
 * TryGetParentItem, which resolves the logical parent view model that a drop position refers to.
 */
namespace GalveRia.CalculationHierarchyPane.Behaviors.Base
{
    using System;
    using System.Windows;

    using Calculations.Contracts.Models;

    using EnsureThat;

    using Telerik.Windows.Controls;

    internal abstract class CalculationHierarchyDragDropBehaviorBase : CalculationHierarchyDragOverBehaviorBase
    {
        protected abstract void HandleItemPrepared(RadTreeViewItem treeViewItem);

        protected override void OnAttached()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemPreparedEventArgs>.AddHandler(AssociatedObject, nameof(RadTreeView.ItemPrepared), OnItemPrepared);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemPreparedEventArgs>.RemoveHandler(AssociatedObject, nameof(RadTreeView.ItemPrepared), OnItemPrepared);
        }

        /// <summary>
        /// Inside means the target item itself becomes the parent. Before and After use the data
        /// context of the item's ParentItem, which yields null when ParentItem is null. Any other
        /// position throws, and the cast throws if the data context is not a TreeNodeViewModel.
        /// </summary>
        protected TreeNodeViewModel TryGetParentItem(DropPosition dropPosition, RadTreeViewItem treeViewItem)
        {
            switch (dropPosition)
            {
                case DropPosition.Inside:
                    return (TreeNodeViewModel)treeViewItem.DataContext;

                case DropPosition.Before:
                case DropPosition.After:
                    return (TreeNodeViewModel)treeViewItem.ParentItem?.DataContext;

                default:
                    throw new ArgumentOutOfRangeException($"Unsupported '{dropPosition}' drop position type");
            }
        }

        private void OnItemPrepared(object sender, RadTreeViewItemPreparedEventArgs e)
        {
            HandleItemPrepared(e.PreparedItem);
        }
    }
}
