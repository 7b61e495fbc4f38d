/*
 * Exposes a PasswordBox's text as the bindable string property NonSecurePassword, so a view model
 * can bind to it. On each PasswordChanged event the box's current Password is copied into the
 * property. The copy runs only in that direction, and setting the property does not change the
 * box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    public sealed class BindPasswordBehavior : Behavior<PasswordBox>
    {
        public static readonly DependencyProperty NonSecurePasswordProperty = DependencyProperty.Register(
            "NonSecurePassword", typeof(string), typeof(BindPasswordBehavior), new PropertyMetadata(string.Empty));

        public string NonSecurePassword
        {
            get => (string)GetValue(NonSecurePasswordProperty);
            set => SetValue(NonSecurePasswordProperty, value);
        }

        protected override void OnAttached()
        {
            WeakEventManager<PasswordBox, RoutedEventArgs>.AddHandler(
                AssociatedObject, "PasswordChanged", OnPasswordChanged);
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            NonSecurePassword = AssociatedObject.Password;
        }
    }
}
