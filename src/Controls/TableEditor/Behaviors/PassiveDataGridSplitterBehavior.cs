/*
 * On each drag of a GridSplitter inside a DataGrid, pins every DataGrid column to its current
 * pixel width and then gives the target column a one-star width. That column alone then takes the
 * leftover space while the others stay fixed. The drag distance itself is not used. The target
 * column is chosen from Column and ResizeSide, and the DataGrid is found once as an ancestor and
 * cached. The file also declares ResizeSide, which GridSplitterBehavior uses too.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class PassiveDataGridSplitterBehavior : Behavior<GridSplitter>
    {
        public static readonly DependencyProperty ColumnProperty =
            DependencyProperty.Register(nameof(Column), typeof(int), typeof(PassiveDataGridSplitterBehavior),
                                        new PropertyMetadata(0));
        public static readonly DependencyProperty ResizeSideProperty =
            DependencyProperty.Register(nameof(ResizeSide), typeof(ResizeSide), typeof(PassiveDataGridSplitterBehavior),
                                        new PropertyMetadata(ResizeSide.Left));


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
            var associatedDataGrid = AssociatedDataGrid;
            // A splitter with no enclosing DataGrid does nothing.
            if (associatedDataGrid == null)
                return;

            if (CanAdjustColumnSize())
                AdjustColumnSize();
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

        private void AdjustColumnSize()
        {
            FreezeColumns();
            ResizeTargetColumn();
            UpdateLayout();
        }

        private void FreezeColumns()
        {
            // Pinning the columns must come first; otherwise the other star columns would share
            // the leftover space with the target.
            foreach (var column in AssociatedDataGrid.Columns)
                column.Width = new DataGridLength(column.ActualWidth);
        }
        private void ResizeTargetColumn()
        {
            // With every other column now in fixed pixels, the single star column absorbs all
            // remaining width.
            TargetColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }
        private void UpdateLayout()
        {
            AssociatedDataGrid.UpdateLayout();
        }

        private DataGrid _associatedDataGrid;
        private DataGrid AssociatedDataGrid => _associatedDataGrid ?? (_associatedDataGrid = AssociatedObject.ParentOfType<DataGrid>());
        /// <summary>
        /// Left resolves to Column - 1 and Right to Column. The index must exist in the DataGrid's
        /// Columns, or an ArgumentOutOfRangeException is thrown.
        /// </summary>
        private DataGridColumn TargetColumn
        {
            get
            {
                switch (ResizeSide)
                {
                    case ResizeSide.Left:
                        return AssociatedDataGrid.Columns[Column - 1];
                    case ResizeSide.Right:
                        return AssociatedDataGrid.Columns[Column];
                    default:
                        return null;
                }
            }
        }
    }
    /// <summary>
    /// Tells which side of the splitter holds the column to resize, relative to the splitter's
    /// Column value.
    /// </summary>
    internal enum ResizeSide
    {
        Left,
        Right
    }
}
