/*
 * Resizes one column of the Grid around a GridSplitter and widens or narrows the enclosing
 * ItemsControl by the same amount, so the other columns keep their widths. On each DragDelta the
 * behavior pins every column to its current pixel width and resizes the target column chosen by
 * Column and ResizeSide. It then lays out, changes the ItemsControl by the column's actual change,
 * and trims any remaining excess over several layout passes. Finally it turns all columns back
 * into star widths proportional to their pixel sizes. The grid and ItemsControl are found once as
 * ancestors and cached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class GridSplitterBehavior : Behavior<GridSplitter>
    {
        /// <summary>
        /// Width differences of 0.1 pixel or less between the two changes are treated as equal.
        /// </summary>
        private const double SizeChangeTolerance = 0.1;

        public static readonly DependencyProperty ColumnProperty =
            DependencyProperty.Register(nameof(Column), typeof(int), typeof(GridSplitterBehavior),
                                        new PropertyMetadata(0));
        public static readonly DependencyProperty ResizeSideProperty =
            DependencyProperty.Register(nameof(ResizeSide), typeof(ResizeSide), typeof(GridSplitterBehavior), new PropertyMetadata(ResizeSide.Left));


        public int Column
        {
            get { return (int)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }
        public ResizeSide ResizeSide
        {
            get { return (ResizeSide)GetValue(ResizeSideProperty); }
            set { SetValue(ResizeSideProperty, value); }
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
            var associatedGrid = AssociatedGrid;
            var associatedItemsControl = AssociatedItemsControl;
            if (associatedGrid == null || associatedItemsControl == null)
                return;

            // A Left splitter on column 0 has no column before it, and Column - 1 would be -1.
            if (CanAdjustColumnSize())
                AdjustColumnSize(e.HorizontalChange);
        }
        private void AttachHandlers()
        {
            WeakEventManager<GridSplitter, DragDeltaEventArgs>.AddHandler(
                AssociatedObject, nameof(GridSplitter.DragDelta), OnDragDelta);
        }

        // helpers
        private bool CanAdjustColumnSize()
        {
            // the splitter on the left-hand side of the first column should not be able to adjust the size of the first column
            return Column != 0 || ResizeSide != ResizeSide.Left;
        }

        private void AdjustColumnSize(double horizontalChange)
        {
            FreezeColumns();
            // Returns the width before the change. Example: a 100 px column with MinWidth 40 and a
            // change of -80 is clamped to 40, so its real change is -60, not -80.
            var oldTargetColumnWidth = ResizeTargetColumn(horizontalChange);
            // Layout must run here so that TargetColumn.ActualWidth shows the new width before the
            // real change is measured.
            UpdateLayout();
            // The ItemsControl follows the column's actual change rather than the mouse delta, so
            // clamping at MinWidth does not make the two drift apart.
            var oldItemsControlWidth = ResizeItemsControl(TargetColumn.ActualWidth - oldTargetColumnWidth);
            AdjustItemsControlSize(oldItemsControlWidth, oldTargetColumnWidth, 3); // 3 passes seems to help
            UpdateLayout();
            // Star widths equal to the pixel widths keep the current proportions. For example, 100
            // px and 300 px become 100* and 300*, a 1:3 split when the grid is resized later.
            RestoreColumns();
        }

        private void FreezeColumns()
        {
            // Pinning the columns to pixels stops the other columns from taking or giving up star
            // space while one column changes.
            foreach (var column in AssociatedGrid.ColumnDefinitions)
                column.Width = new GridLength(column.ActualWidth);
        }
        private double ResizeItemsControl(double horizontalChange)
        {
            var oldWidth = AssociatedItemsControl.ActualWidth;

            var newWidth = AssociatedItemsControl.ActualWidth + horizontalChange;
            newWidth = newWidth > AssociatedItemsControl.MinWidth ? newWidth : AssociatedItemsControl.MinWidth;
            AssociatedItemsControl.Width = newWidth;

            return oldWidth;
        }
        private double ResizeTargetColumn(double horizontalChange)
        {
            var oldWidth = TargetColumn.ActualWidth;

            var newWidth = TargetColumn.ActualWidth + horizontalChange;
            newWidth = newWidth > TargetColumn.MinWidth ? newWidth : TargetColumn.MinWidth;
            TargetColumn.Width = new GridLength(newWidth);

            return oldWidth;
        }
        private void UpdateLayout()
        {
            AssociatedGrid.UpdateLayout();
        }
        /// <summary>
        /// Each pass compares how much the ItemsControl grew with how much the column grew. If the
        /// ItemsControl grew more by over the tolerance, it is shrunk by the difference and laid
        /// out again. Example: a growth of 25 against 20 shrinks it by 5. A smaller growth is left
        /// unchanged.
        /// </summary>
        private void AdjustItemsControlSize(double itemsControlOldWidth, double targetColumnOldWidth, int numberOfPasses = 1)
        {
            for (var i = 0; i < numberOfPasses; i++)
            {
                var itemsControlActualWidthChange = AssociatedItemsControl.ActualWidth - itemsControlOldWidth;
                var targetColumnActualWidthChange = TargetColumn.ActualWidth - targetColumnOldWidth;
                var actualWidthChangePositiveDifference = itemsControlActualWidthChange - targetColumnActualWidthChange;

                if (actualWidthChangePositiveDifference > SizeChangeTolerance)
                {
                    ResizeItemsControl(-actualWidthChangePositiveDifference);
                    UpdateLayout();
                }
            }
        }
        private void RestoreColumns()
        {
            foreach (var column in AssociatedGrid.ColumnDefinitions)
                column.Width = new GridLength(column.ActualWidth, GridUnitType.Star);
        }

        private Grid _associatedGrid;
        /// <summary>
        /// ParentOfType is a Telerik extension. The ancestor is looked up on first use and then
        /// cached, so this needs an attached AssociatedObject.
        /// </summary>
        private Grid AssociatedGrid => _associatedGrid ?? (_associatedGrid = AssociatedObject.ParentOfType<Grid>());
        private ItemsControl _associatedItemsControl;
        private ItemsControl AssociatedItemsControl => _associatedItemsControl ?? (_associatedItemsControl = AssociatedObject.ParentOfType<ItemsControl>());
        /// <summary>
        /// Left picks the column before the splitter's Column and Right picks Column itself; Column
        /// 3 with Left resolves to index 2. Other values yield null.
        /// </summary>
        private ColumnDefinition TargetColumn
        {
            get
            {
                switch (ResizeSide)
                {
                    case ResizeSide.Left:
                        return AssociatedGrid.ColumnDefinitions[Column - 1];
                    case ResizeSide.Right:
                        return AssociatedGrid.ColumnDefinitions[Column];
                    default:
                        return null;
                }
            }
        }
    }
}
