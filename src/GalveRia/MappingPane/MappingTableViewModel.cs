/*
 * Exposes one mapping table to a Telerik grid: columns are built from the table's root column and
 * its other columns, and rows come from the mapping service. Initialise builds columns, loads rows
 * and only then hooks collection changes, so from then on a row edit, addition or removal saves
 * the whole table through the service. Each reload and each post-save refresh runs between
 * SuspendRowsMonitoring and ResumeRowsMonitoring, which stop both the save handlers and the base
 * class change tracking, so a refresh does not start another save. Table events rebuild columns
 * and rows, or rename column headers from the current document's connections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Common.Extensions;
using Common.Helpers;
using Data;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Versioning;
using Telerik.Windows.Controls;
using System.Windows.Threading;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Contracts;

namespace GalveRia.MappingPane
{
    public class MappingTableViewModel : VersionableChangeTrackingViewModel, IMappingTableViewModel
    {
        private readonly IMappingService _service;
        /// <summary>
        /// True while rows are being replaced or refreshed; the row and collection handlers then
        /// skip saving.
        /// </summary>
        private bool _suspendRowsMonitoring;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDataService _dataService;
        private readonly Func<DataRowViewModel> _dataRowViewModelFactory;

        public MappingTableViewModel(MappingTable table, 
            IMappingService service, 
            ITimeStampGenerator timeStampGenerator,
            IDataService dataService,
            ICurrentDocumentService currentDocumentService,
            Common.ViewModelInfrastructure.IPropertyChangeTracker<MappingTableViewModel> propertyChangeTracker,
            Func<DataRowViewModel> dataRowViewModelFactory)
            : base(currentDocumentService, timeStampGenerator, propertyChangeTracker, true)
        {
            Table = table;
            _service = service;
            _dataService = dataService;
            _currentDocumentService = currentDocumentService;
            _dataRowViewModelFactory = dataRowViewModelFactory;
            // Structure changes rebuild columns and rows; connection changes only rename column
            // headers.
            Table.StructureChanged += _table_StructureChanged;
            Table.ConnectionChanged += _table_ConnectionChanged;
        }

        public MappingIdentifierType TableType => Table.Type;

        public string TableTypeDescription => EnumHelper.GetDescription(Table.Type);

        /// <summary>
        /// Column-header tables are not row-editable, and their root column is made read-only in
        /// GenerateColumns.
        /// </summary>
        public bool AreRowsEditable => TableType != MappingIdentifierType.ColumnHeaders;

        public ObservableCollection<DataRowViewModel> Rows { get; } = new ObservableCollection<DataRowViewModel>();

        public string SelectedColumnId { get; set; }

        public string SelectedColumnName { get; set; }

        public ObservableCollection<GridViewColumn> Columns { get; } = new ObservableCollection<GridViewColumn>();

        public MappingTable Table { get; set; }

        /// <summary>
        /// Rows_CollectionChanged is hooked only after the first LoadRows, so the initial fill does
        /// not save the table.
        /// </summary>
        public void Initialise()
        {
            GenerateColumns();
            LoadRows();
            Rows.CollectionChanged += Rows_CollectionChanged;
            StartChangeTracking();
        }

        public void LoadRows()
        {
            // Handlers come off before Clear so the old rows stop triggering saves, and go back on
            // only for the newly loaded rows.
            SuspendRowsMonitoring();
            DetachRowsPropertyChangedEventHandler();
            Rows.Clear();
            var data = _service.GetMappingTableData(Table.Type);
            Rows.AddRange(data);
            AttachRowsPropertyChangedEventHandler();
            ResumeRowsMonitoring();
        }

        public void SaveTable()
        {
            // Every save ends by refreshing the id mappings of the existing rows from what the
            // service now returns.
            _service.SaveMappingTable(Table.Type, Rows);
            UpdateRows();
        }

        public void UpdateColumnHeaders()
        {
            if (_currentDocumentService.CurrentDocument == null)
            {
                return;
            }
            var connections = _currentDocumentService.CurrentDocument.Connections.Items;
            // Connections are grouped by type so the provider lookup for the header prefix runs
            // once per type.
            var groupedConnections = connections.GroupBy(conn => conn.ConnectionType).ToList();
            foreach (var connectionGrouping in groupedConnections)
            {
                var connType = connectionGrouping.First().ConnectionType;
                // With no provider supporting the type, DefaultIfEmpty yields null, which
                // concatenates as an empty string, so a connection named Sales gets the header "
                // Sales".
                var columnHeaderPrefix = _dataService
                    .GetAvailableConnectionProviderInfos(_currentDocumentService.CurrentDocument)
                    .Where(conPro => conPro.GetSupportedConnectionTypes().Contains(connType))
                    .Select(conPro => conPro.MappingColumnHeaderPrefix)
                    .DefaultIfEmpty()
                    .First();

                foreach (var conn in connectionGrouping)
                {
                    // Header updates are queued at Background priority and run after this method
                    // returns, so the Columns notification below fires before the new headers are
                    // set.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var column in Columns.Where(da => da.UniqueName == conn.UniqueId))
                        {
                            column.Header = columnHeaderPrefix + " " + conn.Name;
                        }
                    }), DispatcherPriority.Background);
                }
            }
            OnPropertyChanged(nameof(Columns));
        }

        public DataRowViewModel GetNewRow()
        {
            // A new row gets the save handler at once; it is not yet in Rows, so adding it later
            // saves through the collection handler.
            var newRow = _dataRowViewModelFactory();
            newRow.PropertyChanged += row_PropertyChanged;
            return newRow;
        }

        private void UpdateRows()
        {
            SuspendRowsMonitoring();
            DetachRowsPropertyChangedEventHandler();
            // Rows are not replaced; only their id mappings are copied over, so the grid keeps the
            // same row objects.
            var updatedRows = _service.GetMappingTableData(Table.Type);
            UpdateExistingRowsColumnToIdMappings(updatedRows);
            AttachRowsPropertyChangedEventHandler();
            ResumeRowsMonitoring();
        }

        private void UpdateExistingRowsColumnToIdMappings(IEnumerable<DataRowViewModel> updatedRows)
        {
            foreach (var row in updatedRows)
            {
                // The id under the first key identifies the row: the existing row whose mappings
                // contain that id receives the fresh mappings, and fresh rows with no match are
                // ignored.
                var rootColumnEntryId = row.ColumnToIdMappings[row.ColumnToIdMappings.Keys.First()];
                var correspondingRow = Rows.FirstOrDefault(tableRow => tableRow.ColumnToIdMappings.ContainsValue(rootColumnEntryId));
                if (correspondingRow != null)
                {
                    correspondingRow.ColumnToIdMappings = row.ColumnToIdMappings;
                }
            }
        }

        private void ResumeRowsMonitoring()
        {
            _suspendRowsMonitoring = false;
            StartChangeTracking();
        }

        private void SuspendRowsMonitoring()
        {
            _suspendRowsMonitoring = true;
            StopChangeTracking();
        }

        /// <summary>
        /// Any property change on a tracked row saves the whole table, not just that row.
        /// </summary>
        private void row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_suspendRowsMonitoring)
            {
                return;
            }
            SaveTable();
        }

        private void Rows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_suspendRowsMonitoring)
            {
                return;
            }
            SaveTable();
        }

        private void AttachRowsPropertyChangedEventHandler()
        {
            foreach (var row in Rows)
            {
                row.PropertyChanged += row_PropertyChanged;
            }
        }

        private void DetachRowsPropertyChangedEventHandler()
        {
            foreach (var row in Rows)
            {
                row.PropertyChanged -= row_PropertyChanged;
            }
        }

        private void GenerateColumns()
        {
            // The root column is added once, bound to the row indexer by its id, and is read-only
            // for column-header tables.
            if (!Columns.Any(column => column.UniqueName == Table.RootColumn.UniqueId))
            {
                GridViewDataColumn column = null;
                // The column is created on the dispatcher thread so it belongs to the UI thread;
                // Invoke blocks until it exists, so column is set before Add.
                Dispatcher.Invoke(() =>
                {
                    column = new GridViewDataColumn
                    {
                        UniqueName = Table.RootColumn.UniqueId,
                        DataMemberBinding = new Binding($"[{Table.RootColumn.UniqueId}]") { },
                        Header = Table.RootColumn.HeaderText,
                        DataType = typeof(string),
                        IsReadOnly = TableType == MappingIdentifierType.ColumnHeaders,
                    };

                });
                Columns.Add(column);
            }


            foreach (var column in Table.Columns)
            {
                if (!Columns.Any(gridColumn => gridColumn.UniqueName == column.UniqueId))
                {
                    GridViewDataColumn newColumn = null;
                    // The binding path [id] reads each row's value through its indexer, keyed by
                    // the column id.
                    Dispatcher.Invoke(() => newColumn = new GridViewDataColumn
                    {
                        UniqueName = column.UniqueId,
                        DataMemberBinding = new Binding("[" + column.UniqueId + "]"),
                        Header = column.HeaderText,
                        DataType = typeof(string),
                    });
                    Columns.Add(newColumn);
                }
            }

            // Removal walks a copy of Columns, since removing from the collection while
            // enumerating it would throw.
            var existingColumnUniqueNames = Columns.ToList();
            var tableColumnIds = Table.Columns.Select(column => column.UniqueId).ToList();
            // The root column id is included so the root grid column is never removed.
            tableColumnIds.Add(Table.RootColumn.UniqueId);
            foreach (var gridColumn in existingColumnUniqueNames.Where(gridColumn => !tableColumnIds.Contains(gridColumn.UniqueName)))
            {
                Columns.Remove(gridColumn);
            }
        }

        void _table_StructureChanged(object sender, EventArgs e)
        {
            // Invoke runs the rebuild synchronously on the dispatcher, so the handler returns only
            // after columns and rows are rebuilt and announced.
            Dispatcher.Invoke(() =>
            {
                GenerateColumns();
                LoadRows();
                OnPropertyChanged(nameof(Columns));
                OnPropertyChanged(nameof(Rows));
            });
        }
        void _table_ConnectionChanged(object sender, EventArgs e)
        {
            Dispatcher.Invoke(UpdateColumnHeaders);
        }

        internal bool CheckValueAlreadyExistsInTheCurrentColumn(string value)
        {
            // Delegates the duplicate check to the service, scoped by this table's type.
            return _service.CheckValueAlreadyExistsInTheCurrentColumn(TableType, value);
        }

        protected override Common.IVersionable GetVersionable()
        {
            // The base class versions the mapping table itself.
            return Table;
        }
    }
}
