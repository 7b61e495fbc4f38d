/*
 * Focuses the text box and selects all of its text each time IsEnabled turns true, so typing
 * replaces the old value. Turning IsEnabled to false does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    public class SelectAllOnEnablingTextBoxBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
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
