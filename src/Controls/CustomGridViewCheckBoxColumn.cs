/*
 * Makes a Telerik checkbox column whose display cells never take clicks or tab focus, and whose
 * click that starts editing flips the box at once. Display cells come from CreateCellElementBase
 * with hit testing and tab stops turned off. The edit element gets a centered style and a small
 * margin shift. PrepareCellForEdit then toggles the value when the mouse event lies inside the
 * editor's bounds. If ShouldCommitEditOnValueChange is set, it also commits the owning cell
 * straight away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Controls
{
    internal sealed class CustomGridViewCheckBoxColumn : GridViewCheckBoxColumn
    {
        public CustomGridViewCheckBoxColumn()
        {
            EditorStyle = new Style(typeof(CheckBox))
            {
                Setters =
                {
                    new Setter { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center },
                    new Setter { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Center },
                }
            };

            // Lets PrepareCellForEdit toggle the box on the click that begins editing; clearing it
            // leaves that click only entering edit mode.
            AutoSelectOnEdit = true;
        }

        /// <summary>
        /// When true, the toggle made in PrepareCellForEdit is committed to the owning cell at
        /// once.
        /// </summary>
        public bool ShouldCommitEditOnValueChange { get; set; }

        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            var check = (CheckBox) this.CreateCellElementBase(cell, dataItem);

            // A hit-test-invisible checkbox lets clicks pass through to the cell beneath, so the
            // display box itself never changes the value.
            check.IsHitTestVisible = false;
            check.IsTabStop = false;

            return check;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var control = base.CreateCellEditElement(cell, dataItem);

            var margin = control.Margin;

            // Shifts the editor 1 right and 2 down from its base margin, e.g. a zero margin
            // becomes (1,2,0,0).
            margin.Left += 1;
            margin.Top += 2;

            control.Margin = margin;

            return control;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            object originalValue = PrepareCellForEditBase(editingElement, editingEventArgs);

            if (editingElement is CheckBox checkBox)
            {
                var mouseArgs = editingEventArgs as MouseButtonEventArgs;
                if (mouseArgs != null && this.AutoSelectOnEdit && IsMouseOverControl(editingElement, mouseArgs))
                {
                    // A null (indeterminate) state counts as checked and becomes false; true
                    // becomes false and false becomes true.
                    checkBox.IsChecked = !(checkBox.IsChecked ?? true);

                    if (this.ShouldCommitEditOnValueChange)
                    {
                        // Walks up the visual tree to the cell; if no cell is found, the toggle
                        // stays uncommitted.
                        GridViewCell owningCell = checkBox.ParentOfType<GridViewCell>();
                        if (owningCell != null)
                        {
                            owningCell.CommitEdit();
                        }
                    }
                }
            }

            // Returns the value read before the toggle, not the toggled one.
            return originalValue;
        }

        private static bool IsMouseOverControl(FrameworkElement element, MouseEventArgs args)
        {
            // The position is relative to the element, so the bounds test is inclusive over
            // 0..ActualWidth and 0..ActualHeight; an edit started from the keyboard has no mouse
            // args and never gets here.
            var mousePosition = args.GetPosition(element);
            return mousePosition.X >= 0 && mousePosition.X <= element.ActualWidth && mousePosition.Y >= 0 && mousePosition.Y <= element.ActualHeight;
        }
    }
}
