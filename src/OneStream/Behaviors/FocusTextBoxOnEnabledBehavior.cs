/*
 * Whenever the text box's IsEnabled value changes, in either direction, it takes focus and selects
 * all its text. The handler is attached on load and detached on unload.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Behaviors;

namespace OneStream.Behaviors
{
    internal sealed class FocusTextBoxOnEnabledBehavior : SafeBehavior<TextBox>
    {
        protected override void OnLoaded()
        {
            AssociatedObject.IsEnabledChanged += OnIsEnabledChanged;
        }

        protected override void OnUnloaded()
        {
            AssociatedObject.IsEnabledChanged -= OnIsEnabledChanged;
        }

        private void OnIsEnabledChanged(object _, DependencyPropertyChangedEventArgs __)
        {
            AssociatedObject.Focus();
        	AssociatedObject.Select(0, AssociatedObject.Text.Length);
        }
    }
}
