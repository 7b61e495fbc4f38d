/*
 * Lets a GridSplitter resize a column of a bound TargetGrid instead of the grid that contains it.
 * On each DragDelta the behavior pins all of TargetGrid's columns to their pixel widths and adds
 * the horizontal change to column Column, keeping it at least its MinWidth. It then lays the grid
 * out and turns every column into a star width equal to its pixel width, so the new proportions
 * hold when the grid is resized. Drags are ignored while TargetGrid is null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class TargetedGridSplitterBehavior : Behavior<GridSplitter>
    {
        public static readonly DependencyProperty TargetGridProperty =
            DependencyProperty.Register(nameof(TargetGrid), typeof(Grid), typeof(TargetedGridSplitterBehavior), new PropertyMetadata(default(Grid)));
        public static readonly DependencyProperty ColumnProperty =
            DependencyProperty.Register(nameof(Column), typeof(int), typeof(TargetedGridSplitterBehavior), new PropertyMetadata(0));


        public Grid TargetGrid
        {
            get { return (Grid)GetValue(TargetGridProperty); }
            set { SetValue(TargetGridProperty, value); }
        }
        public int Column
        {
            get { return (int)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }

        // overriding
        protected override void OnAttached()
        {
            if (AssociatedObject == null)
                return;

            AttachHandlers();
        }

        // handlers
        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (TargetGrid == null)
                return;

            AdjustColumnSize(e.HorizontalChange);
        }
        private void AttachHandlers()
        {
            WeakEventManager<GridSplitter,DragDeltaEventArgs>.AddHandler(
                AssociatedObject, nameof(GridSplitter.DragDelta), OnDragDelta);
        }

        // helpers
        private void AdjustColumnSize(double horizontalChange)
        {
            FreezeColumns();
            ResizeTargetColumn(horizontalChange);
            // Layout must run before RestoreColumns so that ActualWidth already reflects the new
            // target width.
            UpdateLayout();
            RestoreColumns();
        }

        private void FreezeColumns()
        {
            foreach (var column in TargetGrid.ColumnDefinitions)
                column.Width = new GridLength(column.ActualWidth);
        }
        private void ResizeTargetColumn(double horizontalChange)
        {
            // Example: an ActualWidth of 120 with a change of +30 gives 150. A change of -100
            // gives 20, which is raised to MinWidth if that is larger.
            var newWidth = TargetColumn.ActualWidth + horizontalChange;
            newWidth = newWidth > TargetColumn.MinWidth ? newWidth : TargetColumn.MinWidth;
            TargetColumn.Width = new GridLength(newWidth);
        }
        private void UpdateLayout()
        {
            TargetGrid.UpdateLayout();
        }
        private void RestoreColumns()
        {
            foreach (var column in TargetGrid.ColumnDefinitions)
                column.Width = new GridLength(column.ActualWidth, GridUnitType.Star);
        }

        /// <summary>
        /// Column is used directly as the index, with no ResizeSide adjustment, and must be within
        /// TargetGrid's ColumnDefinitions.
        /// </summary>
        private ColumnDefinition TargetColumn => TargetGrid.ColumnDefinitions[Column];
    }
}
