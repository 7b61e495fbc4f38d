/*
 * Routes drag-and-drop on a FrameworkElement to a bindable ICommand, passing the dragged
 * IDataObject as the command parameter. DragOver uses CanExecute to choose a Move or None effect,
 * and Drop runs Execute only when CanExecute agrees. With no command set, both events are left
 * unhandled, so default drop behavior applies.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.Behaviors
{
    /// <summary>
    /// Provides basic drag-and-drop implementation.
    /// </summary>
    public class DragDropBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty DropCommandProperty
            = DependencyProperty.Register(nameof(DropCommand), typeof(ICommand), typeof(DragDropBehavior), new PropertyMetadata(null));

        public ICommand DropCommand
        {
            get => (ICommand)GetValue(DropCommandProperty);
            set => SetValue(DropCommandProperty, value);
        }

        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            WeakEventManager<FrameworkElement, DragEventArgs>.AddHandler(AssociatedObject, "DragOver", OnDragOver);
            WeakEventManager<FrameworkElement, DragEventArgs>.AddHandler(AssociatedObject, "Drop", OnDrop);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (DropCommand == null)
                return;

            e.Effects = DropCommand.CanExecute(e.Data)
                ? DragDropEffects.Move
                : DragDropEffects.None;
            // Marking the event handled stops it routing further, so outer elements cannot
            // override the chosen effect.
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (DropCommand == null)
                return;

            // CanExecute is checked again because the command's state may have changed since the
            // last DragOver.
            if (DropCommand.CanExecute(e.Data))
                DropCommand.Execute(e.Data);

            e.Handled = true;
        }
    }
}
