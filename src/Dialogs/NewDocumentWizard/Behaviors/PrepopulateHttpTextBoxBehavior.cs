using Common.Behaviors;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Behaviors
{
    public class PrepopulateHttpTextBoxBehavior : SafeBehavior<RadWatermarkTextBox>
    {
        protected override void OnLoaded()
        {
            AssociatedObject.IsKeyboardFocusedChanged += OnIsKeyboardFocusedChanged;
        }

        protected override void OnUnloaded()
        {
            AssociatedObject.IsKeyboardFocusedChanged -= OnIsKeyboardFocusedChanged;
        }

        private void OnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The event also fires when focus is lost, hence the IsKeyboardFocused test; text
            // holding anything non-whitespace is kept, so refocusing never overwrites a typed URL.
            if (sender is RadWatermarkTextBox textBox && textBox.IsKeyboardFocused && string.IsNullOrWhiteSpace(AssociatedObject.Text))
            {
                AssociatedObject.Text = "http://";
            }
        }
    }
}
