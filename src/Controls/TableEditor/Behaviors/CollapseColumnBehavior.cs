/*
 * Hides a grid column while the watched element is not visible and brings it back when it shows
 * again. On each visibility change the handler either saves the column's width and minimum width
 * and sets both to zero, or writes the saved values back. The handler is hooked up once, in
 * OnAttached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    ///     Vanish column (width, min width) dependent upon to-be-observed element's visibility.
    /// </summary>

    // http://stackoverflow.com/questions/2973030/wpf-how-hide-destroy-null-grid-definition-column
    internal sealed class CollapseColumnBehavior : Behavior<FrameworkElement> {
        /// <summary>
        /// TargetColumn has no null check, so it must be set before the element's visibility first
        /// changes.
        /// </summary>
        public static readonly DependencyProperty TargetColumnProperty =
            DependencyProperty.Register(nameof(TargetColumn), typeof(ColumnDefinition), typeof(CollapseColumnBehavior),
                new PropertyMetadata(null));

        private GridLength? _oldWidth;
        private double? _oldMinWidth;

        public ColumnDefinition TargetColumn {
            get { return (ColumnDefinition) GetValue(TargetColumnProperty); }
            set { SetValue(TargetColumnProperty, value); }
        }

        protected override void OnAttached() {
            AttachHandlers();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Restoring needs saved values; if the element becomes visible with nothing saved,
            // control falls to the else branch and returns there.
            if (AssociatedObject.IsVisible && _oldWidth.HasValue && _oldMinWidth.HasValue) {
                TargetColumn.Width = _oldWidth.Value;
                TargetColumn.MinWidth = _oldMinWidth.Value;
            }
            else {
                if (AssociatedObject.IsVisible) {
                    return;
                }

                // The current sizes are saved before they are zeroed, so a later restore gets the
                // pre-collapse width and minimum width.
                _oldWidth = TargetColumn.Width;
                _oldMinWidth = TargetColumn.MinWidth;

                TargetColumn.Width = new GridLength(0);
                TargetColumn.MinWidth = 0;
            }
        }

        private void AttachHandlers() {
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
        }
    }
}
