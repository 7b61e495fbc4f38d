/*
 * Manages the configuration screen for Essbase data adaptors across several connections. LoadRows
 * is the entry point: it first rebuilds the connection list from the document's generic
 * connections and restores the previous selection by name, then finds, reuses, rebuilds or creates
 * the table view model for the selected connection. The test command validates the selected
 * table's rows on a background task while a busy message is shown. The OnPropertyChanged override
 * chains extra notifications and a configuration-changed domain event onto individual property
 * changes.
 */
using Common;
using log4net;
using CommonServiceLocator;
using Unity;
using Common.Events;
using Common.ViewModelInfrastructure;
using Data;
using Services.Application.Contracts.Events;
using DataAdaptors.Common.BaseClasses;
using Telerik.Windows.Controls;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
using static Essbase.Enums;
using Kent.Boogaart.HelperTrinity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Services.Presentation.Contracts;
using EnsureThat;
using Services.Contracts.Data;
using Telerik.Windows.Data;

namespace Essbase
{
    /// <summary>
    /// LoadRows adds a table to Tables only when no existing table shares the selected connection's
    /// UniqueId, and exposes the table for the selected connection as SelectedTable.
    /// </summary>
    public class EssbaseMultiAdaptorConfigurationViewModel : BaseMultiAdaptorConfigurationViewModel
    {
        #region Private Fields

        /// <summary>
        /// Builds a table view model from the connection, this view model as owner, and a flag that
        /// LoadRows sets true whenever it creates a fresh table.
        /// </summary>
        private readonly Func<EssbaseMultiAdaptorTableViewModelParameters, EssbaseMultiAdaptorTableViewModel> _essbaseMultiAdaptorTableViewModelFactory;
        /// <summary>
        /// InitializeConnections uses this to turn each generic connection into an
        /// EssbaseDataConnection.
        /// </summary>
        private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;
        private EssbaseConnectionProvider _provider;
        private EssbaseMultiAdaptorTableViewModel _selectedTable;
        private bool _areRowsExcluded;
        private ObservableCollection<EssbaseDataConnection> _connections;
        /// <summary>
        /// InitializeConnections and RestoreSelectedConnection write this field directly, bypassing
        /// the setter, so they raise no SelectedConnection notification and no domain event.
        /// </summary>
        private EssbaseDataConnection _selectedConnection;

        private static readonly ILog Log = LogManager.GetLogger(typeof(EssbaseMultiAdaptorConfigurationViewModel));

        #endregion

        #region Overrides

        /// <summary>
        /// Falls back to the resource text when nothing is selected, so the bound name is never
        /// null.
        /// </summary>
        public override string SelectedConnectionName
        {
            get
            {
                return SelectedConnection != null
                    ? SelectedConnection.Name
                    : Properties.Resources.NoConnectionsAvailableText;
            }
        }

        public override Visibility ConnectionsVisibility => System.Windows.Visibility.Visible;

        #endregion

        #region Properties

        /// <summary>
        /// The connection selector is enabled only when no load is running and at least one
        /// connection exists.
        /// </summary>
        public bool IsEnabledConnections => !IsLoading && Connections != null && Connections.Count > 0;

        public EssbaseMultiAdaptorConfigurationView View { get; set; }

        internal EssbaseConnectionProvider Provider
        {
            get
            {
                // Resolved once on first read and then cached; the cast throws
                // InvalidCastException if the provider registered for this connection type is of
                // another class.
                if (_provider == null)
                {
                    _provider =
                        (EssbaseConnectionProvider)DataService.GetConnectionProvider(
                            EssbaseConnectionProvider.ConnectionType);
                }

                return _provider;
            }
        }

        public override string AdaptorType => typeof(EssbaseDataAdaptor).FullName;

        public ObservableCollection<EssbaseMultiAdaptorTableViewModel> Tables { get; set; }

        public EssbaseMultiAdaptorTableViewModel SelectedTable
        {
            get { return _selectedTable; }
            set
            {
                _selectedTable = value;
                OnPropertyChanged("SelectedTable");
            }
        }

        public bool AreRowsExcluded
        {
            get { return _areRowsExcluded; }
            set
            {
                _areRowsExcluded = value;
                OnPropertyChanged("AreRowsExcluded");
            }
        }

        public override GridViewExportSource ExportSource => GridViewExportSource.Essbase;

        public ObservableCollection<EssbaseDataConnection> Connections
        {
            get { return _connections;}
            set
            {
                _connections = value;
                OnPropertyChanged("Connections");
            }
        }

        public EssbaseDataConnection SelectedConnection
        {
            get
            {
                return _selectedConnection;
            }
            set
            {
                // When SetValue reports no change, the dependent SelectedConnectionName
                // notification is skipped as well.
                if (!SetValue(ref _selectedConnection, value, "SelectedConnection")) return;
                OnPropertyChanged("SelectedConnectionName");
            }
        }


        public override RadGridView Grid
        {
            get
            {
                // The grid is searched in the view's visual tree on every read and only when a
                // table is selected; otherwise null is returned.
                RadGridView grid = null;
                if (View != null && SelectedTable != null)
                {
                    grid = View.FindChildByType<RadGridView>();
                }

                return grid;
            }
            // Assignments are ignored because the grid is always derived from View.
            set
            {
            }
        }

        #endregion

        #region Constructors

        public EssbaseMultiAdaptorConfigurationViewModel(IUnityContainer container, IDataService dataService, IDocumentEditorState documentEditorState,
            IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
            Func<EssbaseMultiAdaptorTableViewModelParameters, EssbaseMultiAdaptorTableViewModel> essbaseMultiAdaptorTableViewModelFactory)
            : base(dataService, documentEditorState)
        {
            EnsureThat.Ensure.That(essbaseDataConnectionFactory, "essbaseDataConnectionFactory").IsNotNull();
            EnsureThat.Ensure.That(essbaseMultiAdaptorTableViewModelFactory, "essbaseMultiAdaptorTableViewModelFactory").IsNotNull();

            // The view is resolved from the container at construction, so Grid can search it
            // later.
            View = container.Resolve<EssbaseMultiAdaptorConfigurationView>();
            _essbaseDataConnectionFactory = essbaseDataConnectionFactory;
            _essbaseMultiAdaptorTableViewModelFactory = essbaseMultiAdaptorTableViewModelFactory;

            // The command is enabled only while a selected table has at least one row.
            TestAdaptorsCommand = new DelegateCommand(DoTestAdaptorsAsync, CanTestAdaptors);

            IsBusy = false;
        }

        #endregion

        internal void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            // For example, 3 rows validated out of 10 fills the resource format's two placeholders
            // with 3 and 10.
            BusyMessage = string.Format(Properties.Resources.EssbaseTestingAdaptorsBusyMessage, numberOfRowsValidated, totalNumberOfRowsToValidate);
        }

        internal void RaiseSelectionChanged(RadGridView grid)
        {
            if (grid is null)
                return;

            // Each selected grid item must be a row view model, otherwise the cast throws; its
            // anchor Id is collected for the scroll request.
            var anchorIds = grid.SelectedItems.Select(item => ((EssbaseMultiAdaptorConfigurationRowViewModel)item).Anchor.Id).ToList();
            base.RaiseScrollToAnchors(new ScrollToAnchorEventArgs { AnchorIds = anchorIds });
        }

        internal void InitializeConnections()
        {
            var genericConnections = GetGenericConnectionsSortedByName(typeof(EssbaseConnectionProvider).AssemblyQualifiedName);
            // The field is filled directly and Connections is announced once after all additions
            // rather than once per item.
            _connections = new ObservableCollection<EssbaseDataConnection>();
            foreach (var genConn in genericConnections)
            {
                _connections.Add(_essbaseDataConnectionFactory.FromGenericConnection(genConn));
            }
            OnPropertyChanged("Connections");
            RestoreSelectedConnection();
            // AreRowsExcluded is set only when the restored connection is open; LoadRows
            // clears it first, so otherwise it stays false.
            if (_selectedConnection?.ConnectionState != EssbaseConnectionState.ConnectionOpen)
                return;
            AreRowsExcluded = true;
        }
        
        private bool CanTestAdaptors(object sender)
        {
            return SelectedTable != null && SelectedTable.Rows.Count != 0;
        }

        /// <summary>
        /// Being async void, an exception thrown by ValidateRows is not returned to the command; it
        /// is logged and IsBusy is reset.
        /// </summary>
        internal async void DoTestAdaptorsAsync(object parameter)
        {
            BusyMessage = Properties.Resources.EssbaseTestingDefaultBusyMessage;
            IsBusy = true;
            try
            {
                // Validation runs on the thread pool so the UI thread stays free while IsBusy
                // shows the busy message.
                await Task.Run(() => SelectedTable.ValidateRows());
            }
            catch (Exception ex)
            {
                Log.Error("Testing adaptors failed.", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        private void RestoreSelectedConnection()
        {
            // A selection is matched by Name against the rebuilt list. If "A" was selected and is
            // still listed, the new "A" object is chosen; if it is gone, the first connection is
            // chosen; if the list is empty, the result is null.
            _selectedConnection = _selectedConnection !=  null ?_connections.FirstOrDefault(c => c.Name == _selectedConnection.Name) ?? _connections.FirstOrDefault()
                    : _connections.FirstOrDefault();
        }
        
        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");

            // IsLoading doubles as a reentrancy guard: a LoadRows call arriving during a load
            // with a document open does nothing.
            if (Document != null && !IsLoading)
            {
                IsLoading = true;
                try
                {
                // Cleared first so it ends up true only when InitializeConnections finds the
                // restored connection open.
                AreRowsExcluded = false;
                InitializeConnections();
                OnPropertyChanged(()=>IsEnabledConnections);
                if (SelectedConnection != null)
                {
                    bool isNotPreviousTable;
                    // Decides whether the selected connection already has a table: an empty Tables
                    // always means a new one is needed, otherwise tables are matched by connection
                    // UniqueId.
                    if (Tables == null || Tables.Count == 0)
                    {
                        Tables = new ObservableCollection<EssbaseMultiAdaptorTableViewModel>();
                        isNotPreviousTable = true;
                    }
                    else if (_selectedConnection != null)
                    {
                        isNotPreviousTable = !Tables.Any(ta => ta.Connection.UniqueId == _selectedConnection.UniqueId);
                    }
                    else
                    {
                        isNotPreviousTable = true;
                    }

                    if (isNotPreviousTable)
                    {
                        // When switching away from another connection's table, its rows, dynamic
                        // properties and columns are emptied before it is deselected; the table
                        // itself stays in Tables.
                        if (SelectedTable != null && SelectedTable.Connection != _selectedConnection)
                        {
                            SelectedTable.ClearDynamicPropertiesOfRows();
                            SelectedTable.Rows.Clear();
                            SelectedTable.ClearColumnsAndItsProperties();
                            SelectedTable = null;
                        }

                        var table = _essbaseMultiAdaptorTableViewModelFactory.Invoke(new EssbaseMultiAdaptorTableViewModelParameters(_selectedConnection, this, isNotPreviousTable));
                        table.Initialise();
                        Tables.Add(table);
                        SelectedTable = table;
                    }
                    else
                    {
                        // A table for this connection already exists, and one of three paths below
                        // refreshes or replaces it.
                        var table = Tables.FirstOrDefault(tab => tab.Connection.UniqueId == _selectedConnection.UniqueId);
                        if (table != null)
                        {
                            // A different connection's table was shown: that table is emptied and
                            // the existing one reloads its rows.
                            if (SelectedTable != null && SelectedTable.Connection != _selectedConnection)
                            {
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.Rows.Clear();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;
                                table.LoadRows();
                                SelectedTable = table;
                            }
                            else if (table.IsConnectionChanged(_selectedConnection))
                            {

                                // The connection's settings changed, so the old table is emptied
                                // and removed, and a fresh one is built from the document's
                                // connection with the same UniqueId; Single throws if there is no
                                // such connection or more than one.
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.Rows.Clear();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;
                                table.ClearDynamicPropertiesOfRows();
                                table.Rows.Clear();
                                table.ClearColumnsAndItsProperties();
                                Tables.Remove(table);
                                OnPropertyChanged("Tables");

                                var newTable = _essbaseMultiAdaptorTableViewModelFactory.Invoke(new EssbaseMultiAdaptorTableViewModelParameters((EssbaseDataConnection)Document.Connections.Items.Single(conn => conn.UniqueId == _selectedConnection.UniqueId), this, true));
                                newTable.Initialise();
                                Tables.Add(newTable);
                                SelectedTable = newTable;
                            }
                            else
                            {
                                // Same connection, unchanged: dynamic properties and columns are
                                // cleared but rows are kept before the table reloads; here
                                // SelectedTable and table may be the same object.
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;
                                table.LoadRows();
                                SelectedTable = table;
                            }
                        }
                    }
                }
                else
                {
                    // With no connection available, every table's rows are emptied and Tables is
                    // cleared.
                    if (Tables != null)
                    {
                        foreach (var t in Tables)
                        {
                            t.Rows?.Clear();
                        }

                        Tables.Clear();
                    }
                }
              
                }
                finally
                {
                    // Reset in finally so an exception during loading does not leave the guard set
                    // and block later loads.
                    IsLoading = false;
                }
            }
            else if (Document == null)
            {
                // With no document, all tables and connections are dropped and the selection is
                // cleared so the screen shows nothing stale.
                IsLoading = true;
                if (Tables != null)
                {
                    foreach (var t in Tables)
                    {
                        t.Rows?.Clear();
                    }
                    Tables.Clear();
                }

                // The field is replaced directly, so the Connections notification is raised by
                // hand.
                _connections = new ObservableCollection<EssbaseDataConnection>();
                this.OnPropertyChanged(()=>Connections);
                // Goes through the setter so SelectedConnectionName updates; with null,
                // OnPropertyChanged raises no domain event.
                SelectedConnection = null;
                IsLoading = false;
            }

            // Rebinding runs synchronously on the UI dispatcher at Send priority, so the grid is
            // refreshed before the notifications below are raised.
            Dispatcher.Invoke(() => { Grid?.Rebind(); }, System.Windows.Threading.DispatcherPriority.Send);
            OnPropertyChanged("Tables");
            OnPropertyChanged("IsEnabledConnections");
            Log.InfoFormat("Exiting LoadRows()");
        }

        #region Protected

        protected override void OnPropertyChanged(PropertyChangedEventArgs ev)
        {
            base.OnPropertyChanged(ev);
            // Runs after the base notification, adding dependent notifications for specific
            // properties.
            switch (ev.PropertyName)
            { 
                case "SelectedConnection":
                    // The configuration-changed event is raised only when a real connection is
                    // selected, not when the selection is cleared.
                    if (SelectedConnection != null)
                    {
                        DomainEvents.Raise(new DataAdaptorsConfigurationChangedEvent());
                    }
                    break;
                case "SelectedTable":
                    // Grid depends on SelectedTable, so bindings to it are told to re-read.
                    OnPropertyChanged(() => Grid);
                    break;
                case "Document":
                    if (Document == null)
                    {
                        // When the document goes away, SelectedConnection is re-announced so bound
                        // views refresh alongside it.
                        OnPropertyChanged(() => SelectedConnection);
                    }
                    break;
            }
        }
        #endregion
    }
}
