using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    ///     Synchronizes the <see cref="DataGridRow" />s of a <see cref="DataGrid" /> to be bound together. Generally, these
    ///     rows would have different heights whereas this behavior forces them to calculate/display at the most common
    ///     denominator.
    /// </summary>
    internal sealed class DataGridRowHeightSynchronizationBehavior : Behavior<DataGrid> {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(FrameworkElement), typeof(DataGridRowHeightSynchronizationBehavior),
                new PropertyMetadata(null, OnSourceChanged));

        private DataGrid _associatedDataGrid;

        /// <summary>
        ///     Original data grid whose column widths this <see cref="DataGrid" /> tries to accommodate/mirror.
        /// </summary>
        public FrameworkElement Source {
            get { return (FrameworkElement) GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        ///     Starts synchronization once the source is loaded.
        /// </summary>
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // A null or non-element source leaves synchronization as it was.
            var source = e.NewValue as FrameworkElement;
            var behavior = (DataGridRowHeightSynchronizationBehavior) d;

            if (source == null) {
                return;
            }

            if (behavior._associatedDataGrid != null) {
                WeakEventManager<UIElement, EventArgs>.RemoveHandler(behavior._associatedDataGrid, nameof(UIElement.LayoutUpdated), behavior.OnDataGridLayoutUpdated);
                behavior._associatedDataGrid.LayoutUpdated -= behavior.OnDataGridLayoutUpdated;
                behavior._associatedDataGrid = null;
            }

            if (source.IsLoaded) {
                behavior.SynchronizeRowHeights();
            }
            else {
                // The weak subscription keeps the source from holding the behavior alive.
                WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(source, nameof(source.Loaded), behavior.OnSourceLoaded);
            }
        }

        private void OnSourceLoaded(object sender, RoutedEventArgs e) {
            SynchronizeRowHeights();
        }

        private void OnDataGridLayoutUpdated(object sender, EventArgs e) {
            SynchronizeRowHeights();
        }

        protected override void OnAttached() {
            SynchronizeRowHeights();
        }

        private void SynchronizeRowHeights() {
            DataGrid dataGridTarget = AssociatedObject;
            if (dataGridTarget == null) {
                return;
            }

            DataGrid dataGridSource = GetAssociatedDataGrid();
            if (dataGridSource == null) {
                return;
            }

            // The associated grid's RowHeight is set, using the first row of the grid found
            // from Source.
            SynchronizeRowHeights(dataGridTarget, dataGridSource);
        }

        /// <summary>
        ///     Get the (possibly) cached associated data grid.
        /// </summary>
        private DataGrid GetAssociatedDataGrid() {
            if (_associatedDataGrid == null && Source != null) {
                // The lookup waits until Source is set. Once a grid is found it is cached until
                // Source changes.
                _associatedDataGrid = Source as DataGrid ?? Source.FindChildByType<DataGrid>();

                AttachHandlers(_associatedDataGrid);
            }

            return _associatedDataGrid;
        }

        /// <summary>
        ///     Forces the specified <see cref="DataGrid" /> to calculate/display their rows to have the height of the other
        ///     <see cref="DataGrid" />.
        /// </summary>
        private void SynchronizeRowHeights(DataGrid dataGridTarget, DataGrid dataGridSource) {
            // Only the first row found is measured. Its actual height becomes the uniform row
            // height.
            DataGridRow row = dataGridSource.FindChildByType<DataGridRow>();
            if (row == null) {
                return;
            }

            dataGridTarget.RowHeight = row.ActualHeight;
        }

        private void AttachHandlers(DataGrid dataGrid) {
            if (dataGrid == null) {
                return;
            }

            // The handler is added both weakly and directly, so it runs twice per layout pass.
            // Setting an unchanged height does not trigger a further layout.
            WeakEventManager<UIElement, EventArgs>.AddHandler(dataGrid, nameof(dataGrid.LayoutUpdated), OnDataGridLayoutUpdated);

            dataGrid.LayoutUpdated += OnDataGridLayoutUpdated;
        }
    }
}
