/*
 * Keeps a DataGrid scrolled so the cells selected in a bound DataCellCollectionViewModel stay in
 * view. Setting DataCellCollection subscribes weakly to that collection's SelectedCellsChanged
 * event. Each time the event is raised with ScrollToSelection set, the behavior finds the lowest
 * and highest selected row indices and scrolls the grid to the bottom one first, then the top one.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Controls.TableEditor.ViewModels.DataCells;
using SelectedCellsChangedEventArgs = Controls.TableEditor.Infrastructure.SelectedCellsChangedEventArgs;

namespace Controls.TableEditor.Behaviors
{
    internal sealed class DataGridScrollToSelectionBehavior : Behavior<DataGrid>
    {
        public static readonly DependencyProperty DataCellCollectionProperty =
            DependencyProperty.Register(nameof(DataCellCollection), typeof(DataCellCollectionViewModel),
                                        typeof(DataGridScrollToSelectionBehavior),
                                        new PropertyMetadata(default(object), OnDataCollectionChanged));

        public DataCellCollectionViewModel DataCellCollection
        {
            get { return (DataCellCollectionViewModel)GetValue(DataCellCollectionProperty); }
            set { SetValue(DataCellCollectionProperty, value); }
        }


        /// <summary>
        /// Only a non-null DataCellCollectionViewModel gets a handler; a null or other value for
        /// the property is ignored.
        /// </summary>
        private static void OnDataCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (DataGridScrollToSelectionBehavior)d;
            var dataCellCollection = e.NewValue as DataCellCollectionViewModel;
            if (dataCellCollection == null)
                return;

            behavior.AttachHandlers(dataCellCollection);
        }

        private void OnSelectedCellsChanged(object sender, System.EventArgs eventArgs)
        {
            // The cast expects the Infrastructure SelectedCellsChangedEventArgs aliased at the top
            // of the file; any other argument type throws InvalidCastException.
            var selectedCellsChangedEventArgs = (SelectedCellsChangedEventArgs)eventArgs;
            if (selectedCellsChangedEventArgs.ScrollToSelection)
                ScrollToSelection();
        }

        // handlers
        private void AttachHandlers(DataCellCollectionViewModel dataCellCollection)
        {
            // The weak subscription means the collection does not hold a strong reference to this
            // behavior through the event.
            WeakEventManager<DataCellCollectionViewModel, SelectedCellsChangedEventArgs>.AddHandler(
                dataCellCollection, nameof(DataCellCollection.SelectedCellsChanged), OnSelectedCellsChanged);
        }

        // helpers
        private void ScrollToSelection()
        {
            // An empty selection returns early, which also keeps Min and Max below from throwing
            // on an empty sequence.
            if (!DataCellCollection.SelectedCells.Any())
                return;

            var dataGrid = AssociatedObject;

            // Distinct parents make a row with several selected cells count once.
            var selectedRows = DataCellCollection.SelectedCells
                                                 .Select(dc => dc.Parent)
                                                 .Distinct()
                                                 .ToList();

            // The Row values are used directly as indexes into dataGrid.Items, so they must match
            // item positions. For cells in rows 3 and 7, item 7 is scrolled to first and then item
            // 3.
            var minRow = selectedRows.Min(dcr => dcr.Row);
            var maxRow = selectedRows.Max(dcr => dcr.Row);

            // selected row is last: both will scroll the selection into view
            // selected row is not last: the latter will scroll the selection into view
            var topRow = dataGrid.Items[minRow];
            var bottomRow = dataGrid.Items[maxRow];
            dataGrid.ScrollIntoView(bottomRow);
            dataGrid.ScrollIntoView(topRow);
        }
    }
}
