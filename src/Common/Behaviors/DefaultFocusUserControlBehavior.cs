/*
 * Moves keyboard focus into the first focusable element of a UserControl each time it raises
 * Loaded. It uses a weakly held handler that is added on attach and removed on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    public sealed class DefaultFocusUserControlBehavior : Behavior<UserControl>
    {
        protected override void OnAttached()
        {
            WeakEventManager<UserControl, System.EventArgs>.AddHandler(
                AssociatedObject, "Loaded", SetDefaultFocus);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<UserControl, System.EventArgs>.RemoveHandler(
                AssociatedObject, "Loaded", SetDefaultFocus);
        }

        private void SetDefaultFocus(object sender, System.EventArgs eventArgs)
        {
            // FocusNavigationDirection.First asks WPF to focus the first element in tab order
            // within the control.
            AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
    }
}
