/*
 * Moves keyboard focus into the bound TextBox and selects its text after the associated element's
 * visibility changes. A visibility change arms a flag. The next Loaded event, or a LayoutUpdated
 * event once the element is loaded, performs the focus once and clears the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace DocumentSegments.Behaviors
{
    internal sealed class TextBoxFocusBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Set on every visibility change, whether the element is shown or hidden, and cleared
        /// after one focus attempt.
        /// </summary>
        private bool _shouldSetFocus;

        public static readonly DependencyProperty TextBoxProperty =
            DependencyProperty.Register("TextBox", typeof(TextBox), typeof(TextBoxFocusBehavior), new PropertyMetadata(null));

        public TextBox TextBox
        {
            get => (TextBox) GetValue(TextBoxProperty);
            set => SetValue(TextBoxProperty, value);
        }

        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            AssociatedObject.IsVisibleChanged += (o, e) => { _shouldSetFocus = true; };
            AssociatedObject.Loaded += (o, e) => { SetFocusToEditor(); };
            // LayoutUpdated covers an element that becomes visible after it has already loaded,
            // when waiting for Loaded alone may not be enough.
            AssociatedObject.LayoutUpdated += (o, e) =>
            {
                if (AssociatedObject.IsLoaded)
                {
                    SetFocusToEditor();
                }
            };
        }

        private void SetFocusToEditor()
        {
            if (!_shouldSetFocus)
            {
                return;
            }

            TextBox.Focus();
            TextBox.SelectAll();
            _shouldSetFocus = false;
        }
    }
}
