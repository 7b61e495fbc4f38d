/*
 * When the attached element's visibility changes, its logical parent is a Selector and its item is
 * the selected one, moves the selection to the first item whose generated container is visible, or
 * to null if none is. The check runs on every visibility change, whether the element is shown or
 * hidden.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Linq;
using System.Collections.Generic;

namespace GalveRia.Behaviors
{
   public class DeselectFromSelectorWhenNotVisibleBehavior : Behavior<FrameworkElement>
   {
      protected override void OnAttached()
      {
         AttachHandlers();
      }

      private void AttachHandlers()
      {
         AssociatedObject.IsVisibleChanged += (s, e) =>
         {
            var parent = AssociatedObject.Parent as Selector;
            if (parent == null)
            {
               return;
            }

            if (IsSelecteItem(AssociatedObject, parent))
            {
               parent.SelectedItem = GetFirstVisibleItem(parent);
            }
         };
      }

      private bool IsSelecteItem(FrameworkElement item, Selector parent)
      {
         // ItemFromContainer gives DependencyProperty.UnsetValue for an element that is not one of
         // the selector's containers, and that never equals the selected item.
         return parent.SelectedItem == parent.ItemContainerGenerator.ItemFromContainer(item);
      }

      private object GetFirstVisibleItem(Selector selector)
      {
         return GetItems(selector).FirstOrDefault(i => IsContainerVisible(i, selector.ItemContainerGenerator));
      }

      private IEnumerable<object> GetItems(Selector selector)
      {
         return selector.Items.Cast<object>();
      }

      private bool IsContainerVisible(object item, ItemContainerGenerator itemContainerGenerator)
      {
         // Items without a generated container, for example ones virtualized away, count as not
         // visible.
         var container = itemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
         return container != null && container.IsVisible;
      }
   }
}
