/*
 * Holds drag-and-drop indication state for a grid: the dragged item, the item under the pointer
 * and the drop position, each raising a change notification. The object-typed setters compare by
 * reference, so only assigning a different instance notifies. DropIndex is a plain auto-property
 * and raises no notification when set.
 */
using Telerik.Windows.Controls;

namespace GalveRia.CustomValidation
{
    public class DropIndicationDetails : ViewModelBase
    {
        private object currentDraggedItem;
        private DropPosition currentDropPosition;
        private object currentDraggedOverItem;

        public object CurrentDraggedOverItem
        {
            get { return currentDraggedOverItem; }
            set
            {
                if (currentDraggedOverItem != value)
                {
                    currentDraggedOverItem = value;
                    OnPropertyChanged(nameof(CurrentDraggedOverItem));
                }
            }
        }

        public int DropIndex { get; set; }

        public DropPosition CurrentDropPosition
        {
            get { return currentDropPosition; }
            set
            {
                if (currentDropPosition != value)
                {
                    currentDropPosition = value;
                    OnPropertyChanged(nameof(CurrentDropPosition));
                }
            }
        }

        public object CurrentDraggedItem
        {
            get { return currentDraggedItem; }
            set
            {
                if (currentDraggedItem != value)
                {
                    currentDraggedItem = value;
                    OnPropertyChanged(nameof(CurrentDraggedItem));
                }
            }
        }
    }
}
