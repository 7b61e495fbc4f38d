/*
 * Selects every item currently in the list box each time it raises Loaded. Loaded can fire again
 * after the control is unloaded and reloaded. Items added after a load stay unselected until the
 * next load.
 */
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public sealed class SelectAllOnEnablingRadListBoxBehavior : Behavior<RadListBox>
    {
        protected override void OnAttached()
        {
            WeakEventManager<RadListBox, RoutedEventArgs>.AddHandler(AssociatedObject, "Loaded", OnLoaded);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadListBox, RoutedEventArgs>.RemoveHandler(AssociatedObject, "Loaded", OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            AssociatedObject.SelectionHelper.SelectItems(AssociatedObject.Items);
        }
    }
}
