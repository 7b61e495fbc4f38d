/*
 * Shared base for tree-view behaviors that must act on each item the RadTreeView prepares.
 * ItemPrepared is forwarded through a weak subscription to the derived HandleItemPrepared. A
 * helper maps a drop position to the taxonomy node that would become the parent.
 */
using System;
using System.Windows;
using Telerik.Windows.Controls;
using TaxonomyData;

namespace GalveRia.PrimaryTagsHierarchyPane.Behaviors.Base
{
    internal abstract class ExtendedTaxonomyHierarchyDragDropBehaviorBase : ExtendedTaxonomyHierarchyDragOverBehaviorBase
    {
        protected abstract void HandleItemPrepared(RadTreeViewItem treeViewItem);

        protected override void OnAttached()
        {
            // The weak subscription keeps the tree view from holding this behavior alive through
            // its handler.
            WeakEventManager<RadTreeView, RadTreeViewItemPreparedEventArgs>.AddHandler(AssociatedObject, "ItemPrepared", OnItemPrepared);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemPreparedEventArgs>.RemoveHandler(AssociatedObject, "ItemPrepared", OnItemPrepared);
        }

        protected TaxonomyNode TryGetParentItem(DropPosition dropPosition, RadTreeViewItem treeViewItem)
        {
            // Inside makes the item itself the parent; Before and After use its tree parent, which
            // is null for a top-level item. Any other position, such as None, throws.
            switch (dropPosition)
            {
                case DropPosition.Inside:
                    return (TaxonomyNode)treeViewItem.DataContext;

                case DropPosition.Before:
                case DropPosition.After:
                    return (TaxonomyNode)treeViewItem.ParentItem?.DataContext;

                default:
                    throw new ArgumentOutOfRangeException($"Unsupported '{dropPosition}' drop position type");
            }
        }

        private void OnItemPrepared(object sender, RadTreeViewItemPreparedEventArgs e) => HandleItemPrepared(e.PreparedItem);
    }
}
