using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    /// <summary>
    /// Hands mouse-down on this element to its logical or templated parent, so a child that
    /// swallows clicks still lets the parent react.
    /// </summary>
    public class PropagateClickToParentBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseDown += OnMouseDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseDown -= OnMouseDown;
        }

        /// <summary>
        /// Raises a fresh MouseDown on the parent; the original event is left unhandled and keeps
        /// routing as usual.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Get a reference to the parent
            var parent = AssociatedObject.Parent as UIElement
                         ?? AssociatedObject.TemplatedParent as UIElement;

            // If our parent does not exist then skip this propagation
            if (parent == null)
            {
                // No logical or templated parent, so the click goes nowhere else.
                return;
            }

            // Dispatch the event to the parent
            var args = new MouseButtonEventArgs(e.MouseDevice,
                e.Timestamp, e.ChangedButton) { RoutedEvent = UIElement.MouseDownEvent };
            // A new args object is needed because a routed event args instance belongs to one
            // routed event, and this one is PreviewMouseDown.
            parent.RaiseEvent(args);
        }
    }
}
