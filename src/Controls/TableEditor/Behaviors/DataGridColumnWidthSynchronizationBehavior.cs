using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    /// Synchronizes the <see cref="DataGridColumn"/>s of a <see cref="DataGrid"/> to be bound together with another <see cref="Grid"/>, regardless of its number
    /// of columns or their widths.
    /// </summary>

    // ReSharper disable once StyleCop.SA1650
    // http://stackoverflow.com/questions/560821/wpf-datagrid-set-constant-column-widths
    internal sealed class DataGridColumnWidthSynchronizationBehavior : Behavior<DataGrid> {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(FrameworkElement), typeof(DataGridColumnWidthSynchronizationBehavior),
                new PropertyMetadata(null, OnSourceChanged));

        private Grid _associatedGrid;
        /// <summary>
        /// Two extra pixels are always added to the right margin.
        /// </summary>
        private const double HorizontalScrollbarAdjustment = 2;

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
            var source = e.NewValue as FrameworkElement;
            var behavior = (DataGridColumnWidthSynchronizationBehavior) d;

            if (source == null) {
                return;
            }

            if (source.IsLoaded) {
                behavior.SynchronizeColumnWidths();
            }
            else {
                WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(source, nameof(source.Loaded), behavior.OnSourceLoaded);
            }
        }

        private void OnSourceLoaded(object sender, RoutedEventArgs e) {
            SynchronizeColumnWidths();
        }

        private void OnGridLayoutUpdated(object sender, EventArgs e) {
            SynchronizeColumnWidths();
        }

        /// <summary>
        ///     Initially synchronize.
        /// </summary>
        protected override void OnAttached() {
            SynchronizeColumnWidths();
        }

        /// <summary>
        ///     Force resynchronization of <see cref="DataGrid" />'s column width to third-party <see cref="Grid" />'s column widths.
        /// </summary>
        private void SynchronizeColumnWidths() {
            DataGrid dataGrid = AssociatedObject;
            if (dataGrid == null) {
                return;
            }

            Grid grid = GetAssociatedGrid();

            if (grid != null) {
                SynchronizeColumnWidths(grid, dataGrid);
            }
        }

        /// <summary>
        ///     Get (maybe cached) instance of the grid whose column definitions the <see cref="DataGrid" /> tries to accommodate.
        /// </summary>
        private Grid GetAssociatedGrid() {
            if (_associatedGrid == null && Source != null) {
                // Nothing is looked up until Source is set. The first Grid found in Source is cached, together
                // with its handlers, for the behavior's lifetime.
                _associatedGrid = Source.FindChildByType<Grid>();

                AttachHandlers(_associatedGrid);
            }

            return _associatedGrid;
        }

        /// <summary>
        ///     Adjust <see cref="Grid" />'s column width to the target <see cref="DataGrid" />'s columns by using actual width
        ///     values.
        /// </summary>
        /// <remarks>
        ///     "If it ain't broke, don't fix it.". ActualWidth works as opposed using MinWidth with Bindings.
        /// </remarks>
        private void SynchronizeColumnWidths(Grid grid, DataGrid dataGrid) {
            // A mismatch in column count skips the copy entirely, since widths are matched only by
            // position.
            if (grid.ColumnDefinitions.Count != dataGrid.Columns.Count) {
                return;
            }

            // this requires exact same order of columns. I opted for this way (position-wise copy)
            // because I have a screen map with defined columns that should be a prerequisite to
            // have on each platform. Alternate methods of checking all columns and determining identical
            // columns via string.Equals or similar appears to be thoroughly overkill.
            for (var i = 0; i < dataGrid.Columns.Count; i++) {
                // Actual widths are copied as fixed pixel values. Column i of the grid must
                // correspond to column i of the data grid.
                dataGrid.Columns[i].Width = grid.ColumnDefinitions[i].ActualWidth;
            }

            AdjustGridMargin(grid, dataGrid); // adjust margin of grid in regards to potential original scroll bar within DataGrid. 
        }

        /// <summary>
        /// Add a right margin that includes the width of the vertical scroll bar when the scroll bar takes up space.
        /// </summary>
        private void AdjustGridMargin(Grid grid, DataGrid dataGrid) {
            ScrollViewer scrollViewer = dataGrid.FindChildByType<ScrollViewer>();
            double marginValue = HorizontalScrollbarAdjustment;
            if(scrollViewer != null)
            {
                // A hidden scroll bar still takes up layout space, so Hidden counts like Visible.
                // Only Collapsed adds nothing.
                if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible || scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Hidden)
                {
                    // For example, with a visible scroll bar of width 17 the margin becomes 19.
                    marginValue += SystemParameters.VerticalScrollBarWidth;
                }
            }

            // Setting the margin changes layout, which raises LayoutUpdated again. The same values
            // then settle the loop.
            grid.Margin = new Thickness(0, 0, marginValue, 0);

        }

        /// <summary>
        ///     Attach weak event handlers.
        /// </summary>
        private void AttachHandlers(Grid grid) {
            if (grid == null) {
                return;
            }

            // As in the row height behavior, the handler is registered twice and runs twice per
            // layout pass.
            WeakEventManager<UIElement, EventArgs>.AddHandler(grid, nameof(UIElement.LayoutUpdated), OnGridLayoutUpdated);

            grid.LayoutUpdated += OnGridLayoutUpdated;
        }
    }
}
