/*
 * Focuses the control on its first Loaded if ShouldSetFocus is true. It also focuses when
 * ShouldSetFocus first gets a value after being null. The nullable type separates "not yet
 * decided" (null) from a decided false or true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    public sealed class SetFocusOnLoadBehavior : Behavior<Control>
    {
        public static readonly DependencyProperty ShouldSetFocusProperty = DependencyProperty.Register("ShouldSetFocus", typeof(bool?), typeof(SetFocusOnLoadBehavior), new PropertyMetadata(defaultValue: null, propertyChangedCallback: OnShouldSetFocusChanged));

        public bool? ShouldSetFocus
        {
            get => (bool?)GetValue(ShouldSetFocusProperty);
            set => SetValue(ShouldSetFocusProperty, value);
        }

        private static void OnShouldSetFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change whose old value is null triggers focusing. Example: null to true
            // focuses; true to false and then false to true do not.
            if (e.OldValue != null)
            {
                return;
            }

            var instance =  (SetFocusOnLoadBehavior) d;
            instance.UpdateFocus();
        }

        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
             // Removing the handler limits on-load focusing to the first load. If the property
             // changes before attach, AssociatedObject is null, UpdateFocus skips, and this load
             // applies it.
             AssociatedObject.Loaded -= OnLoaded;
             UpdateFocus();
        }

        private void UpdateFocus()
        {
            if (ShouldSetFocus != true || AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Focus();
        }
    }
}
