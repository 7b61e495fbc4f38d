using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Controls.TableEditor.TableEditorControls {
    /// <summary>
    ///     The <see cref="RefreshContentControl" /> forces rebuilding the content if the parent control redefines data
    ///     context. This prevents WPF from not forcing evaluation of (bound) properties.
    /// </summary>
    public class RefreshContentControl : ContentControl {
        /// <summary>
        /// Changing the type rebuilds the content with the current data context.
        /// </summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(nameof(Type), typeof(Type),
            typeof(RefreshContentControl), new PropertyMetadata(default(Type), OnTypeChanged));

        public Type Type {
            get { return (Type) GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// The handler is attached in the constructor, so the first data context assignment already
        /// builds content.
        /// </summary>
        public RefreshContentControl() {
            AttachHandlers();
        }

        private void AttachHandlers() {
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            RecreateContent(dependencyPropertyChangedEventArgs.NewValue);
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException", Justification = "type parameter does not allow null values."), SuppressMessage("ReSharper", "PossibleInvalidCastException", Justification = "type parameter does not allow null values.")]
        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (RefreshContentControl) d;

            control.RecreateContent(control.DataContext);
        }

        /// <summary>
        ///     Creates the control content. If the content implements <see cref="FrameworkElement" />, set its data context to the
        ///     associated control.
        /// </summary>
        private void RecreateContent(object dataContext) {
            // No content is created until a type is set. The old content stays in place in that
            // case.
            if (Type == null) {
                return;
            }

            // A new instance is created on every data context or type change, which forces bound
            // properties to evaluate afresh. The type needs a public parameterless constructor.
            object content = Activator.CreateInstance(Type);
            var element = content as FrameworkElement;
            if (element != null) {
                // Non-element content gets no data context and is shown as it is.
                element.DataContext = dataContext;
            }

            Content = content;
        }
    }
}
