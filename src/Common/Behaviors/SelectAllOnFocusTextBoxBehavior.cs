/*
 * Makes a TextBox select all of its text when it gets keyboard focus or is double-clicked. The
 * first left click into an unfocused box only gives it focus, so that click cannot move the caret
 * and clear the new selection. Handlers are added through WeakEventManager, so the events hold the
 * box's handlers only weakly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Common.Behaviors
{
    public class SelectAllOnFocusTextBoxBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // Event names are passed as strings and must match the TextBox events exactly, or
            // AddHandler throws at runtime.
            WeakEventManager<TextBox, MouseButtonEventArgs>.AddHandler(AssociatedObject,
                "PreviewMouseLeftButtonDown", SelectivelyIgnoreMouseButton);

            WeakEventManager<TextBox, RoutedEventArgs>.AddHandler(AssociatedObject,
                "GotKeyboardFocus", SelectAllText);

            WeakEventManager<TextBox, RoutedEventArgs>.AddHandler(AssociatedObject,
                "MouseDoubleClick", SelectAllText);
        }

        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Find the TextBox
            DependencyObject dependencyObject = e.OriginalSource as UIElement;
            // Walks up the visual tree from the element actually clicked until it reaches a
            // TextBox. If OriginalSource is not a UIElement, the cast gives null and the click
            // passes through untouched.
            while (dependencyObject != null && !(dependencyObject is TextBox))
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            if (dependencyObject != null)
            {
                var textBox = (TextBox)dependencyObject;
                // Marking the click handled stops the TextBox from placing the caret, so the
                // select-all done on GotKeyboardFocus survives. Clicks into an already focused box
                // go through as normal.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // If the text box is not yet focused, give it the focus and
                    // stop further processing of this click event.
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        private static void SelectAllText(object sender, RoutedEventArgs e)
        {
            // Acts only when OriginalSource is a TextBox; any other original source does nothing.
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }
    }
}
