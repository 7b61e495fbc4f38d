/*
 * Extension helpers that read Telerik drag-drop payloads and translate tree view drop options into
 * hierarchy terms: the dragged item, the container that receives it, and the order value it lands
 * at. Payload lookups return options rather than throwing. The target and order resolvers throw
 * InvalidOperationException when the drop target's data context is not the expected view model
 * type. Drops near the root or on empty space are detected by separate checks.
 */
using Common.Extensions;
using DocumentSegments.ViewModels;
using System;
using System.Linq;
using Data;
using SuccincT.Options;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace DocumentSegments.Helpers
{
    internal static class DragDropHelper
	{
		/// <summary>
		/// Looks up the value stored under the tree view options key in the drag payload and wraps
		/// the cast result as an option.
		/// </summary>
		public static Option<TreeViewDragDropOptions> GetDragDropOptions(this object dragData) =>
			DragDropPayloadManager.GetDataFromObject(dragData, TreeViewDragDropOptions.Key).TryCast<TreeViewDragDropOptions>();

		public static Option<TaxonomyViewDragItem> GetTaxonomyViewDragItem(this object dragData) =>
			DragDropPayloadManager.GetDataFromObject(dragData, TaxonomyViewDragItem.Key).TryCast<TaxonomyViewDragItem>();

		/// <summary>
		/// Throws when the drag source's data context is not an IRaSegmentItemViewModel.
		/// </summary>
		public static IRaSegmentItemViewModel GetDraggedItem(this TreeViewDragDropOptions options)
        {
            var draggable = options.DragSourceItem as FrameworkElement;
            return draggable.DataContext as IRaSegmentItemViewModel
                ?? throw new InvalidOperationException("Drag source must be IRaSegmentItemViewModel");
        }

        /// <summary>
        /// Resolves the RadTreeViewItem at or above the element that raised the event and maps it
        /// to its data context as a hierarchy item.
        /// </summary>
        public static Option<IRaSegmentHierarchyItemViewModel> GetDraggedItem(this RoutedEventArgs dragEventArgs)
        {
            var origin = dragEventArgs.OriginalSource;
            var treeViewItem = GetTreeViewItem(origin);
            return treeViewItem.FastMap(tvi => tvi.DataContext as IRaSegmentHierarchyItemViewModel);
        }

        public static IRaSegmentItemContainerViewModel GetDropTarget(this TreeViewDragDropOptions options)
        {
            // Inside drops go into the target item itself, while Before and After drops go into
            // the target's parent, making the moved item a sibling of the target.
            switch (options.DropPosition)
            {
                case DropPosition.Inside:
                    // Yields null rather than throwing when the target is not a container.
                    return options.DropTargetItem.DataContext as IRaSegmentItemContainerViewModel;
                case DropPosition.Before:
                case DropPosition.After:
                    var siblingTarget = options.DropTargetItem.DataContext as IRaSegmentItemViewModel;
                    if (siblingTarget == null)
                    {
                        throw new InvalidOperationException("Drag source sibling must be IRaSegmentItemViewModel");
                    }
                    return siblingTarget.Parent;
                default:
                    throw new InvalidOperationException("Unknown DropPosition");
            }
        }

        /// <summary>
        /// The target must be an item view model even for Inside drops, so an Inside target has to
        /// be both an item and a container.
        /// </summary>
        public static int GetOrder(this TreeViewDragDropOptions options)
        {
            var origin = options.DropTargetItem.DataContext;
            var sibling = origin as IRaSegmentItemViewModel;
            if (sibling == null)
            {
                throw new InvalidOperationException("Drag source sibling must be IRaSegmentItemViewModel");
            }
            switch (options.DropPosition)
            {
                case DropPosition.Before:
                    return sibling.Order;
                case DropPosition.After:
                    // Takes the next higher sibling order, or one past the maximum when none
                    // exists. For siblings 1, 3 and 5, After 3 gives 5 and After 5 gives 6.
                    return sibling.Parent.Children
                        .OrderBy(c => c.Order)
                        .FirstOrDefault(c => c.Order > sibling.Order)?.Order
                        ?? sibling.Parent.Children.Max(c => c.Order) + 1;
                case DropPosition.Inside:
                    var container = origin as IRaSegmentItemContainerViewModel;
                    if (container == null)
                    {
                        throw new InvalidOperationException("Drag source sibling must be IRaSegmentItemContainer");
                    }
                    // An empty container yields 1, otherwise one past its highest child order;
                    // children 2 and 7 give 8.
                    return !container.Children.Any()
                        ? 1
                        : container.Children.Max(c => c.Order) + 1;
                default:
                    throw new InvalidOperationException("Unknown DropPosition");
            }
        }

        public static bool CanDrop(TreeViewDragDropOptions options)
        {
            // HasFlag with the combined value is true only when both Move and Copy are set, so
            // this returns false only in that case.
            return !options.DropAction.HasFlag(DropAction.Move | DropAction.Copy);
        }

        /// <summary>
        /// True when the target's context is the root view model, or when there is no target item
        /// and the position is Inside.
        /// </summary>
        public static bool ShouldDropAsideRoot(this TreeViewDragDropOptions options) =>
            IsDraggingNearRoot(options) || IsDraggingOnEmptySpace(options);

        public static bool ShouldDropAsideRoot(this RoutedEventArgs dragEventArgs)
        {
            // True when no hierarchy item was found at the event source or the found item is the
            // root.
            var data = GetDraggedItem(dragEventArgs);
            return !data.HasValue || data.Value is IRaSegmentHierarchyRootViewModel;
        }

        private static bool IsDraggingNearRoot(TreeViewDragDropOptions options)
        {
            return options.DropTargetItem?.DataContext is IRaSegmentHierarchyRootViewModel;
        }

        private static bool IsDraggingOnEmptySpace(TreeViewDragDropOptions options)
        {
            return options.DropTargetItem == null && options.DropPosition == DropPosition.Inside;
        }

        private static Option<RadTreeViewItem> GetTreeViewItem(object originalSource)
        {
            // Uses the source itself when it is a RadTreeViewItem, otherwise its nearest
            // RadTreeViewItem ancestor through Telerik's ParentOfType.
            return (originalSource as RadTreeViewItem
                    ?? (originalSource as FrameworkElement).ParentOfType<RadTreeViewItem>()).ToOption();
        }
    }
}
