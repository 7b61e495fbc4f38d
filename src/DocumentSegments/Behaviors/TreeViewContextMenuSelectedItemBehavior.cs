/*
 * When the RadContextMenu opens, selects in the bound tree view the data item whose
 * RadTreeViewItem was clicked to open it. Commands on the menu can then act on that item. Opened
 * is subscribed through a weak event manager.
 */
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewContextMenuSelectedItemBehavior : Behavior<RadContextMenu>
    {
        public static readonly DependencyProperty AssociatedTreeViewProperty =
            DependencyProperty.Register("AssociatedTreeView", typeof(RadTreeView), typeof(TreeViewContextMenuSelectedItemBehavior),
                new PropertyMetadata(null));
        
        public RadTreeView AssociatedTreeView
        {
            get => (RadTreeView) GetValue(AssociatedTreeViewProperty);
            set => SetValue(AssociatedTreeViewProperty, value);
        }

        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void OnOpened(object sender, RoutedEventArgs e)
        {
            // Without a bound tree view there is no selection to update.
            if (AssociatedTreeView is null)
            {
                return;
            }

            UpdateSelectedItem();
        }

        private void AttachHandlers()
        {
            WeakEventManager<RadContextMenu, RoutedEventArgs>.AddHandler(AssociatedObject, nameof(AssociatedObject.Opened), OnOpened);
        }

        private void UpdateSelectedItem()
        {
            var clickedElement = AssociatedObject.GetClickedElement<RadTreeViewItem>();
            // If the menu was not opened from a tree view item, the tree's selection is cleared to
            // null.
            AssociatedTreeView.SelectedItem = clickedElement?.DataContext;
        }
    }
}
