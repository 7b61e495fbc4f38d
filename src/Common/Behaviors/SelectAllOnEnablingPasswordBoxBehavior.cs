/*
 * Focuses the password box and selects its whole content each time it goes from disabled to
 * enabled, so typing replaces the old password.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    public class SelectAllOnEnablingPasswordBoxBehavior : Behavior<PasswordBox>
    {
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so IsEnabledChanged is subscribed once, after the first
            // load. Changes to IsEnabled before that load are not acted on.
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.IsEnabledChanged += OnIsEnabledChanged;
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(bool)args.NewValue)
            {
                return;
            }

            AssociatedObject.Focus();
            AssociatedObject.SelectAll();
        }
    }
}
