/*
 * Selects the grid cell and its row when the right mouse button is released over a data cell, so a
 * context action applies to the row under the pointer. The handler is static, so it holds no
 * reference to the behavior instance, and it is subscribed weakly.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Common.Behaviors
{
    public sealed class RadGridViewSelectRowOnMouseRightButtonClickBehavior : Behavior<RadGridView>
    {
        protected override void OnAttached()
        {
            WeakEventManager<RadGridView, MouseButtonEventArgs>.AddHandler(AssociatedObject, "MouseRightButtonUp", OnMouseRightButtonUp);
        }

        protected override void OnDetaching()
        {
            WeakEventManager<RadGridView, MouseButtonEventArgs>.RemoveHandler(AssociatedObject, "MouseRightButtonUp", OnMouseRightButtonUp);
        }

        private static void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var frameworkElement = e.OriginalSource as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            // Walks up from the element under the pointer to the GridViewCell that contains it. A
            // release on a header, on empty space, or on anything outside a data cell finds no
            // cell and is ignored.
            var dataCell = frameworkElement.ParentOfType<GridViewCell>();
            if (dataCell is null)
            {
                return;
            }
            dataCell.IsSelected = true;
            dataCell.ParentRow.IsSelected = true;
        }
    }
}
