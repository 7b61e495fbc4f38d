/*
 * Keeps the rows of data cells for a table, the list of selected data cells and an index from
 * anchor id to cell. Rows arrive through AddDataCellRowRange and leave through Clear, and both
 * rebuild the column count and the anchor index and raise a HasCells change. The Select methods
 * set IsSelected on the matching cells and add them to the selection list. They then raise
 * SelectedCellsChanged with a copy of the selected anchor ids. The row collection is shared with
 * WPF bindings under a lock registered for collection synchronization.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Controls.TableEditor.Infrastructure;
using Controls.TableEditor.ViewModels.Headers;

using Services.Application.Contracts;
using IContext = Common.IContext;

using EnsureThat;

using Common.Extensions;
using Common.ViewModelInfrastructure;

using System.Windows.Data;
using System.Threading.Tasks;

namespace Controls.TableEditor.ViewModels.DataCells {
    internal sealed class DataCellCollectionViewModel : CellCollectionViewModelBase {
        #region Private properties

        /// <summary>
        /// Guards changes to _dataCellRows, and the same object is registered with WPF so bindings
        /// read the collection under it.
        /// </summary>
        private readonly object _dataCellRowsLock = new object();

        private readonly ObservableCollection<CellRowViewModel> _dataCellRows =
            new ObservableCollection<CellRowViewModel>();

        private readonly IList<DataCellViewModel> _selectedDataCells = new List<DataCellViewModel>();

        /// <summary>
        /// Filled only by RebuildDataCellByAnchorIdIndex, it lets selection and refresh by anchor
        /// id find a cell without scanning every row.
        /// </summary>
        private readonly IDictionary<string, DataCellViewModel> _dataCellByAnchorIdIndex =
            new Dictionary<string, DataCellViewModel>();

        #endregion

        #region ctor

        public DataCellCollectionViewModel(IContext context) {
            InitializeMembers(context);
        }

        private void InitializeMembers(IContext context) {
            DataCellRows = new ReadOnlyObservableCollection<CellRowViewModel>(_dataCellRows);

            // Both the inner collection and its read-only wrapper are registered, through
            // context.BeginInvoke, because bindings may target either one.
            context.BeginInvoke(
                () => {
                    BindingOperations.EnableCollectionSynchronization(_dataCellRows, _dataCellRowsLock);
                    BindingOperations.EnableCollectionSynchronization(DataCellRows, _dataCellRowsLock);
                });
        }

        #endregion ctor

        #region Public properties

        public event SelectedCellsChangedHandler SelectedCellsChanged;

        public ReadOnlyObservableCollection<CellRowViewModel> DataCellRows { get; private set; }

        /// <summary>
        /// ToList takes a copy, so the ids handed to event handlers do not change when the
        /// selection list changes later.
        /// </summary>
        public IEnumerable<string> SelectedAnchorIds => _selectedDataCells.Select(dc => dc.AnchorId).ToList();

        public IReadOnlyCollection<DataCellViewModel> SelectedCells =>
            new ReadOnlyCollection<DataCellViewModel>(_selectedDataCells);

        /// <summary>
        /// Counts placeholder slots too, because every row's Cells array is filled to its full
        /// width, so any row with at least one column makes this true.
        /// </summary>
        public bool HasCells => DataCellRows.SelectMany(dcr => dcr.Cells).Any();

        #endregion

        public void AddDataCellRowRange(IEnumerable<CellRowViewModel> dataCellRows) {
            lock (_dataCellRowsLock) {
                _dataCellRows.AddRange(dataCellRows);
            }

            OnCellsChanged();
        }

        /// <summary>
        /// Adds the data cells under the header's column span in every row to the current
        /// selection. For Column 2 and ColumnSpan 3 that is columns 2 through 4, and placeholder
        /// slots are skipped.
        /// </summary>
        public void SelectCells(ColumnHeaderViewModel selectedColumn) {
            var minColumn = selectedColumn.Column;
            var maxColumn = selectedColumn.Column + selectedColumn.ColumnSpan - 1;

            foreach (var dataCellRow in DataCellRows) {
                for (var i = minColumn; i <= maxColumn; i++) {
                    if (!(dataCellRow.Cells[i] is DataCellViewModel dataCell)) {
                        continue;
                    }

                    dataCell.IsSelected = true;
                    _selectedDataCells.Add(dataCell);
                }
            }

            RaiseSelectedCellsChanged();
        }

        /// <summary>
        /// Row numbers are used as indices into DataCellRows, so a header's Row must match the
        /// row's position; Row 1 with RowSpan 2 selects rows 1 and 2.
        /// </summary>
        public void SelectCells(RowHeaderViewModel selectedRow) {
            var minRow = selectedRow.Row;
            var maxRow = selectedRow.Row + selectedRow.RowSpan - 1;

            for (var i = minRow; i <= maxRow; i++) {
                foreach (var dataCell in DataCellRows[i].Cells.OfType<DataCellViewModel>()) {
                    dataCell.IsSelected = true;
                    _selectedDataCells.Add(dataCell);
                }
            }

            RaiseSelectedCellsChanged();
        }

        public void SelectCells(TypedDimensionHeaderViewModel typedDimensionHeader) {
            // Parent is the row that holds the header, and its Row number picks the data row at
            // the same index.
            foreach (var dataCell in DataCellRows[typedDimensionHeader.Parent.Row].Cells.OfType<DataCellViewModel>()) {
                dataCell.IsSelected = true;
                _selectedDataCells.Add(dataCell);
            }

            RaiseSelectedCellsChanged();
        }

        public void SelectCell(int row, int column) {
            if (!(_dataCellRows[row].Cells[column] is DataCellViewModel dataCell)) {
                return;
            }

            dataCell.IsSelected = true;
            _selectedDataCells.Add(dataCell);

            RaiseSelectedCellsChanged();
        }

        public void SelectCell(DataCellViewModel dataCell) {
            dataCell.IsSelected = true;
            _selectedDataCells.Add(dataCell);

            RaiseSelectedCellsChanged();
        }

        /// <summary>
        /// Ids missing from the index are skipped, and scrollToSelection goes through to the event
        /// args.
        /// </summary>
        public void SelectCells(IEnumerable<string> anchorIds, bool scrollToSelection = false) {
            foreach (var anchorId in anchorIds) {
                if (!_dataCellByAnchorIdIndex.TryGetValue(anchorId, out var dataCell)) {
                    continue;
                }

                dataCell.IsSelected = true;
                _selectedDataCells.Add(dataCell);
            }

            RaiseSelectedCellsChanged(scrollToSelection);
        }

        public void SelectAllCells() {
            foreach (var dataCell in _dataCellRows.SelectMany(dcr => dcr.Cells).OfType<DataCellViewModel>()) {
                dataCell.IsSelected = true;
                _selectedDataCells.Add(dataCell);
            }

            RaiseSelectedCellsChanged();
        }

        /// <summary>
        /// Collects the distinct columns of the current selection, then refills the list with every
        /// data cell in those columns; selected cells at columns 1 and 3 widen to columns 1 and 3
        /// of all rows.
        /// </summary>
        public void SelectCellsInColumnsWhichHaveSelectedCells() {
            var selectedColumns = _selectedDataCells.Select(dc => dc.Column).Distinct().ToList();

            _selectedDataCells.Clear();
            foreach (var dataCellRow in DataCellRows) {
                foreach (var column in selectedColumns) {
                    if (!(dataCellRow.Cells[column] is DataCellViewModel dataCell)) {
                        continue;
                    }

                    dataCell.IsSelected = true;
                    _selectedDataCells.Add(dataCell);
                }
            }

            RaiseSelectedCellsChanged();
        }

        public void SelectCellsInRowsWhichHaveSelectedCells() {
            // Parent is the CellRowViewModel set by AddCell, so the distinct parents are the rows
            // that hold selected cells.
            var selectedRows = _selectedDataCells.Select(dc => dc.Parent).Distinct().ToList();

            _selectedDataCells.Clear();
            foreach (var dataCell in selectedRows.SelectMany(dcr => dcr.Cells).OfType<DataCellViewModel>()) {
                dataCell.IsSelected = true;
                _selectedDataCells.Add(dataCell);
            }

            RaiseSelectedCellsChanged();
        }

        public void ClearSelection() {
            Parallel.ForEach(
                _selectedDataCells,
                dataCell => {
                    dataCell.IsSelected = false;
                    dataCell.IsDraggedOver = false;
                });

            _selectedDataCells.Clear();

            RaiseSelectedCellsChanged();
        }

        public void Clear() {
            lock (_dataCellRowsLock) {
                _dataCellRows.Clear();
            }

            _selectedDataCells.Clear();
            _dataCellByAnchorIdIndex.Clear();

            OnCellsChanged();
        }

        public void RefreshCellValues(IEnumerable<string> anchorIds) {
            // Every id must be in the index, because the dictionary indexer throws
            // KeyNotFoundException for one that is not.
            foreach (var dataCell in anchorIds.Select(anchorId => _dataCellByAnchorIdIndex[anchorId])) {
                dataCell.RefreshValue();
            }
        }

        #region Events handlers

        /// <summary>
        /// Called after every change to the rows so the column count, the anchor index and HasCells
        /// stay in step with them.
        /// </summary>
        private void OnCellsChanged() {
            UpdateColumnCount();

            RebuildDataCellByAnchorIdIndex();

            OnPropertyChanged(nameof(HasCells));
        }

        #endregion Events handlers

        #region Private methods

        private void UpdateColumnCount() {
            // The column count is the widest row: rows of 3 and 5 cells give 5, and no rows give
            // 0.
            Columns = _dataCellRows.Count == 0 ? 0 : _dataCellRows.Max(cr => cr.Cells.Length);
        }

        private void RaiseSelectedCellsChanged(bool scrollToSelection = false) {
            SelectedCellsChanged?.Invoke(
                this,
                new SelectedCellsChangedEventArgs {
                    SelectedAnchorIds = SelectedAnchorIds, ScrollToSelection = scrollToSelection
                });
        }

        private void RebuildDataCellByAnchorIdIndex() {
            _dataCellByAnchorIdIndex.Clear();

            foreach (var dataCell in DataCellRows
                    .SelectMany(dcr => dcr.Cells)
                    .OfType<DataCellViewModel>()
                    .Where(dc => !string.IsNullOrWhiteSpace(dc.AnchorId))) {
                // Cells with a blank anchor id are left out, and when two cells share an id the
                // later one in row order replaces the earlier one.
                _dataCellByAnchorIdIndex[dataCell.AnchorId] = dataCell;
            }
        }

        #endregion Private methods
    }
}
