/*
 * Puts a tree item into edit mode when it is clicked twice in a row as two separate single clicks,
 * and only while the tree is editable.
 */
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public sealed class TreeViewItemSingleClickEditBehavior : Behavior<RadTreeView>
    {
        private RadTreeViewItem _lastContainer;

        protected override void OnAttached()
        {
            WeakEventManager<RadTreeView, RadRoutedEventArgs>.AddHandler(AssociatedObject, "ItemClick", OnItemClicked);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadTreeView, RadRoutedEventArgs>.RemoveHandler(AssociatedObject, "ItemClick", OnItemClicked);
        }

        private void OnItemClicked(object sender, RadRoutedEventArgs e)
        {
            if (!AssociatedObject.IsEditable || !(e.OriginalSource is RadTreeViewItem container))
            {
                return;
            }

            // _lastContainer holds the item from the previous click. A click on a different item
            // resets it to null instead of starting a new pair. Example: after A then B, it takes
            // two more clicks on B to enter edit mode.
            if (_lastContainer is null)
            {
                _lastContainer = container;
                return;
            }

            if (_lastContainer.Equals(container))
            {
                container.IsInEditMode = true;
                _lastContainer = null;
                return;
            }
            _lastContainer = null;
        }
    }
}
