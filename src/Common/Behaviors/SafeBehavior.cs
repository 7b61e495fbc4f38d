/*
 * Base class that turns attaching into Loaded and Unloaded callbacks. Derived behaviors implement
 * OnLoaded and OnUnloaded, which run each time the element enters or leaves the visual tree,
 * possibly several times. OnAttached and OnDetaching are sealed, so derived classes work only
 * through these two callbacks.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    public abstract class SafeBehavior<T> : Behavior<T> where T: FrameworkElement
    {

        protected sealed override void OnAttached()
        {
            WeakEventManager<T, RoutedEventArgs>.AddHandler(AssociatedObject, "Loaded", OnLoaded);
            WeakEventManager<T, RoutedEventArgs>.AddHandler(AssociatedObject, "Unloaded", OnUnloaded);
        }
        protected sealed override void OnDetaching()
        {
        }


        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnLoaded();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded();
        }

        protected abstract void OnLoaded();

        protected abstract void OnUnloaded();
    }
}
