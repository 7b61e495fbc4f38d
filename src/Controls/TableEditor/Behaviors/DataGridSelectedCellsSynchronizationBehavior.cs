/*
 * Keeps cell selection in a DataGrid and in a DataCellCollectionViewModel in step, in both
 * directions. When the grid's selection changes, the view model and any bound header collections
 * are cleared, and each selected grid cell is selected again in the view model by row and display
 * column. When the view model raises its own selection change, the grid's cell selection is simply
 * cleared. Two flags stop one side's update from echoing back into the other. Handlers are
 * attached weakly: to the grid in OnAttached, and to the view model whenever DataCellCollection is
 * set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class DataGridSelectedCellsSynchronizationBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty DataCellCollectionProperty =
            DependencyProperty.Register(nameof(DataCellCollection), typeof(DataCellCollectionViewModel),
                                        typeof(DataGridSelectedCellsSynchronizationBehavior),
                                        new PropertyMetadata(default(object), OnDataCellCollectionChanged));
        /// <summary>
        /// The three header collections are optional; when one is null, clearing its selection is
        /// skipped.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderCollectionProperty =
            DependencyProperty.Register(nameof(ColumnHeaderCollection), typeof(HeaderCollectionViewModel),
                                        typeof(DataGridSelectedCellsSynchronizationBehavior),
                                        new PropertyMetadata(default(HeaderCollectionViewModel)));
        public static readonly DependencyProperty RowHeaderCollectionProperty =
            DependencyProperty.Register(nameof(RowHeaderCollection), typeof(HeaderCollectionViewModel),
                                        typeof(DataGridSelectedCellsSynchronizationBehavior),
                                        new PropertyMetadata(default(HeaderCollectionViewModel)));
        public static readonly DependencyProperty TypedDimensionHeaderCollectionProperty =
            DependencyProperty.Register(nameof(TypedDimensionHeaderCollection), typeof(TypedDimensionHeaderCollectionViewModel),
                                        typeof(DataGridSelectedCellsSynchronizationBehavior),
                                        new PropertyMetadata(default(TypedDimensionHeaderCollectionViewModel)));

        /// <summary>
        /// True while the behavior clears the grid's selection. Any SelectedCellsChanged the grid
        /// raises during that step is then ignored instead of being written back into the view
        /// model.
        /// </summary>
        private bool _suppressDataGridSelectionHandling;
        /// <summary>
        /// True while the grid's selection is written into the view model. Any SelectedCellsChanged
        /// the view model raises during that write is then ignored, so the grid is not cleared in
        /// the middle of the update.
        /// </summary>
        private bool _suppressDataCellCollectionSelectionHandling;


        public DataCellCollectionViewModel DataCellCollection
        {
            get { return (DataCellCollectionViewModel)GetValue(DataCellCollectionProperty); }
            set { SetValue(DataCellCollectionProperty, value); }
        }
        public HeaderCollectionViewModel ColumnHeaderCollection
        {
            get { return (HeaderCollectionViewModel)GetValue(ColumnHeaderCollectionProperty); }
            set { SetValue(ColumnHeaderCollectionProperty, value); }
        }
        public HeaderCollectionViewModel RowHeaderCollection
        {
            get { return (HeaderCollectionViewModel)GetValue(RowHeaderCollectionProperty); }
            set { SetValue(RowHeaderCollectionProperty, value); }
        }
        public TypedDimensionHeaderCollectionViewModel TypedDimensionHeaderCollection
        {
            get { return (TypedDimensionHeaderCollectionViewModel)GetValue(TypedDimensionHeaderCollectionProperty); }
            set { SetValue(TypedDimensionHeaderCollectionProperty, value); }
        }

        private static void OnDataCellCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (DataGridSelectedCellsSynchronizationBehavior)d;
            var dataCellCollection = e.NewValue as DataCellCollectionViewModel;
            if (dataCellCollection == null)
                return;

            behavior.AttachHandlers(dataCellCollection);
        }

        /// <summary>
        /// This handler takes the WPF DataGrid SelectedCellsChangedEventArgs, which this file's
        /// usings resolve to, unlike the view model handler below.
        /// </summary>
        private void OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (_suppressDataGridSelectionHandling)
                return;

            _suppressDataCellCollectionSelectionHandling = true;
            PropagateSelectionToDataCellCollection();
            _suppressDataCellCollectionSelectionHandling = false;
        }
        /// <summary>
        /// A selection change that starts in the view model is not mirrored cell by cell; the
        /// grid's selection is only cleared.
        /// </summary>
        private void OnDataCellCollectionSelectionChanged(object sender, System.EventArgs e)
        {
            if (_suppressDataCellCollectionSelectionHandling)
                return;

            _suppressDataGridSelectionHandling = true;
            UnselectAllCellsInDataGrid();
            _suppressDataGridSelectionHandling = false;
        }

        // overriding
        protected override void OnAttached()
        {
            var dataGrid = AssociatedObject;
            // Without an associated grid there is nothing to subscribe to, so no grid handler is
            // attached.
            if (dataGrid == null)
                return;
            AttachHandlers(dataGrid);
        }

        // handlers
        private void AttachHandlers(DataGrid dataGrid)
        {
            WeakEventManager<DataGrid, SelectedCellsChangedEventArgs>.AddHandler(
                dataGrid, nameof(DataGrid.SelectedCellsChanged), OnSelectedCellsChanged);
        }
        private void AttachHandlers(DataCellCollectionViewModel dataCellCollection)
        {
            // The Infrastructure event args type is fully qualified because the plain name here
            // resolves to the WPF type.
            WeakEventManager<DataCellCollectionViewModel, Infrastructure.SelectedCellsChangedEventArgs>.AddHandler(
                dataCellCollection, nameof(DataCellCollection.SelectedCellsChanged), OnDataCellCollectionSelectionChanged);
        }

        // helpers
        private void PropagateSelectionToDataCellCollection()
        {
            var dataGrid = AssociatedObject;
            // The view model is rebuilt from the grid's whole current selection rather than from a
            // delta, so afterwards it matches the grid exactly.
            DataCellCollection.ClearSelection();

            if (ColumnHeaderCollection != null)
                ColumnHeaderCollection.ClearSelection();

            if (RowHeaderCollection != null)
                RowHeaderCollection.ClearSelection();

            if (TypedDimensionHeaderCollection != null)
                TypedDimensionHeaderCollection.ClearSelection();

            foreach(var dataGridCellInfo in dataGrid.SelectedCells)
            {
                // Each grid item must be a CellRowViewModel. The column position is the
                // DisplayIndex, so reordered columns map by their visual position. For example, a
                // cell in the item with Row 2, shown in the third column, becomes SelectCell(2,
                // 2).
                var rowIndex = ((CellRowViewModel)dataGridCellInfo.Item).Row;
                DataCellCollection.SelectCell(rowIndex, dataGridCellInfo.Column.DisplayIndex);
            }
        }
        private void UnselectAllCellsInDataGrid()
        {
            var dataGrid = AssociatedObject;
            dataGrid.UnselectAllCells();
        }
    }
}
