/*
 * Base class for behaviors that turn DragOver and Drop on an element into command calls that carry
 * a DragDropPayload. Each event builds a new payload holding any dragged taxonomy item from the
 * drag data. The subclass adds target details in FillPayload and then runs its own command.
 * Subclasses must call AttachHandlers themselves, since this class subscribes to nothing on its
 * own.
 */
using System.Windows;
using System.Windows.Interactivity;
using Data;
using Controls.TableEditor.Infrastructure.DragDrop;

namespace Controls.TableEditor.Behaviors
{
    internal abstract class DragDropBehaviorBase<T> : Behavior<T> where T : DependencyObject
    {
        protected void AttachHandlers()
        {
            WeakEventManager<T, DragEventArgs>.AddHandler(AssociatedObject, nameof(UIElement.DragOver), OnDragOver);
            WeakEventManager<T, DragEventArgs>.AddHandler(AssociatedObject, nameof(UIElement.Drop), OnDrop);
        }

        protected abstract void FillPayload(T associatedObject, DragEventArgs dragEventArgs, DragDropPayload payload);
        protected abstract void ExecuteDragOverCommand(DragDropPayload payload);
        protected abstract void ExecuteDropCommand(DragDropPayload payload);


        private void OnDragOver(object sender, DragEventArgs e)
        {
            var associatedObject = (T)sender;

            var dragDropPayload = new DragDropPayload
            {
                DragItem = TryGetTaxonomyViewDragItem(e)
            };
            FillPayload(associatedObject, e, dragDropPayload);
            ExecuteDragOverCommand(dragDropPayload);

            // Drag-over always reports the Copy effect and marks the event handled, whatever the
            // command did.
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }
        private void OnDrop(object sender, DragEventArgs e)
        {
            var associatedObject = (T)sender;

            var dragDropPayload = new DragDropPayload
            {
                DragItem = TryGetTaxonomyViewDragItem(e)
            };
            FillPayload(associatedObject, e, dragDropPayload);
            ExecuteDropCommand(dragDropPayload);

            e.Handled = true;
        }

        private static TaxonomyViewDragItem TryGetTaxonomyViewDragItem(DragEventArgs dragEventArgs)
        {
            // The as-cast means any data that is not a TaxonomyViewDragItem leaves DragItem null,
            // so subclasses and commands must accept a null item.
            return Telerik.Windows.DragDrop.DragDropPayloadManager.GetDataFromObject(dragEventArgs.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;
        }
    }
}
