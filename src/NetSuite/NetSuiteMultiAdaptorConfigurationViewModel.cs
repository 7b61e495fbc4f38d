using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using Common.Events;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Data;
using log4net;
using CommonServiceLocator;
using Unity;
using Unity.Resolution;
using NetSuite.DataConnections;
using NetSuite.Properties;
using NetSuite.Services;
using static NetSuite.Helpers.Enums;
using Services.Application.Contracts.Events;
using Services.Contracts.Data;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;

namespace NetSuite
{
    public sealed class NetSuiteMultiAdaptorConfigurationViewModel : BaseMultiAdaptorConfigurationViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NetSuiteMultiAdaptorConfigurationViewModel));
        private readonly IConnectionFactory _connectionFactory;
        private readonly IUnityContainer _container;
        private string _selectedConnectionNameActual;
        private MultiAdaptorConfigurationTableViewModel _selectedTable;
        private bool _areRowsExcluded;
        private ObservableCollection<NetSuiteDataConnection> _connections;
        private NetSuiteDataConnection _selectedConnection;
        private bool _isConnectionInitializationInProgress;

        public NetSuiteMultiAdaptorConfigurationViewModel(IUnityContainer container,
            IDataService dataService, IDocumentEditorState documentEditorState, IConnectionFactory connectionFactory) : base(dataService, documentEditorState)
        {
            this._connectionFactory = connectionFactory;
            this.Provider = container.Resolve<NetSuiteConnectionProvider>();
            this.View = container.Resolve<NetSuiteMultiAdaptorConfigurationView>();
            this.TestAdaptorsCommand = new DelegateCommand(this.ExecuteTestAdaptorsCommand, this.CanExecuteTestAdaptorsCommand);
            this._container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            this.IsBusy = false;
        }

        public UserControl View { get; set; }

        public IConnectionProvider Provider { get; set; }

        /// <summary>
        /// Falls back to the last known name when the selection is null but connections exist, so
        /// the header keeps showing a name during reselection. The getter also caches that name.
        /// </summary>
        public override string SelectedConnectionName
        {
            get
            {
                string connectionName = Resources.NoConnectionsAvailableText;
                if (Connections != null && Connections.Count > 0)
                {
                    // When SelectedConnection is null and no name was cached, the else branch
                    // dereferences it, so this relies on a selection having been made before the
                    // name is read.
                    if (SelectedConnection == null && !string.IsNullOrEmpty(_selectedConnectionNameActual))
                    {
                        connectionName = _selectedConnectionNameActual;
                    }
                    else
                    {
                        connectionName = this.SelectedConnection.Name;

                        // Setup Connection Name
                        this._selectedConnectionNameActual = connectionName;
                    }
                }

                return connectionName;
            }
        }

        public bool IsEnabledConnections 
        {
            get { return !this.IsLoading && this.Connections != null && this.Connections.Count > 0; }
        }

        public ObservableCollection<MultiAdaptorConfigurationTableViewModel> Tables { get; set; }

        public MultiAdaptorConfigurationTableViewModel SelectedTable
        {
            get
            {
                return _selectedTable;
            }

            set
            {
                SetValue(ref _selectedTable, value, () => this.SelectedTable);
            }
        }

        public bool AreRowsExcluded
        {
            get
            {
                return _areRowsExcluded;
            }
            set
            {
                SetValue(ref _areRowsExcluded, value, () => this.AreRowsExcluded);
            }
        }

        public ObservableCollection<NetSuiteDataConnection> Connections
        {
            get
            {
                return this._connections;
            }
            set
            {
                SetValue(ref _connections, value, () => this.Connections);
            }
        }

        public NetSuiteDataConnection SelectedConnection
        {
            get
            {
                return this._selectedConnection;
            }
            set
            {
                var isValueChanged = SetValue(ref _selectedConnection, value, () => this.SelectedConnection);
                if (!isValueChanged) return;

                // Notify the user when the connection changes
                this.OnPropertyChanged(nameof(SelectedConnectionName));
            }
        }

        /// <summary>
        /// Resolves the grid from the view on every read and returns null while no table is
        /// selected.
        /// </summary>
        public override RadGridView Grid 
        {
            get
            {
                RadGridView gridView = null;
                if (this.View != null && this.SelectedTable != null)
                {
                    gridView = this.View.FindChildByType<RadGridView>();
                }

                return gridView;
            }
            
            // The setter intentionally ignores the value.
            set
            {
                // do not make this point to the telerik container because that is already being pointed to the 
                // treeview and this '=' operator would override that
            }
        }

        public IGenericDataObject GetMappedValueDataObjects(IGenericDataObject dataObj, IRatDocument document, NetSuiteDataConnection connection)
        {
            var adaptor = (NetSuiteDataAdaptor)this.DataService.GetAdaptor(dataObj.AdaptorType);

            return adaptor.GetMappedValueDataObjects(dataObj, this.Document, connection);
        }

        /// <summary>
        /// Marshals to the dispatcher at Background priority, so progress text updates do not
        /// preempt validation work queued at Send.
        /// </summary>
        internal void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            this.Dispatcher.Invoke(
                () =>
                {
                    this.BusyMessage = string.Format(
                        Resources.NetSuiteTestingAdaptorsBusyMessage,
                        numberOfRowsValidated,
                        totalNumberOfRowsToValidate);
                },
                DispatcherPriority.Background);
        }

        internal void RaiseSelectionChanged(RadGridView grid)
        {
            if (grid != null)
            {
                var anchorIds = grid.SelectedItems.Cast<MultiAdaptorConfigurationRowViewModel>()
                                    .Select(item => item.Anchor.Id).ToList();
                this.RaiseScrollToAnchors(new ScrollToAnchorEventArgs
                {
                    AnchorIds = anchorIds
                });
            }
        }

        /// <summary>
        /// Fills the backing field directly and raises Connections once at the end, so bindings see
        /// a single change instead of one per added item.
        /// </summary>
        internal void GetConnections()
        {
            // While this flag is set, OnPropertyChanged skips raising
            // DataAdaptorsConfigurationChangedEvent, so reselecting a connection here does not
            // ripple to the other adaptors.
            this._isConnectionInitializationInProgress = true;
            this._connections = new ObservableCollection<NetSuiteDataConnection>();

            foreach (var c in this.GetGenericConnectionsSortedByName(this.Provider.GetInfo().TypeName))
            {
                // Connections that are not already NetSuiteDataConnection are converted through
                // the connection factory so the list always holds the specific type.
                var conn = c as NetSuiteDataConnection;
                if (conn == null)
                {
                    // Create the specific connection type
                    conn = this.CreateConnection(c);
                }

                this._connections.Add(conn);
            }
            
            this.OnPropertyChanged(nameof(Connections));
            if (this._selectedConnection == null)
            {
                this.SelectedConnection = this._connections.FirstOrDefault();
            }
            else
            {
                // Keeps the previous selection by name after the list is rebuilt; if that name is
                // gone, the first connection is selected instead, or null when the list is empty.
                var connection = this._connections.FirstOrDefault(conn => conn.Name == this._selectedConnection.Name);
                this.SelectedConnection = connection ?? this._connections.FirstOrDefault();
            }

            // A selected connection that is closed marks rows as excluded; LoadRows resets
            // this flag to false before calling here.
            if (this._selectedConnection != null &&
                this._selectedConnection.ConnectionState == NetSuiteConnectionState.ConnectionClosed)
            {
                this.AreRowsExcluded = true;
            }

            this._isConnectionInitializationInProgress = false;
        }

        /// <summary>
        /// Testing is only allowed when the selected table has at least one row.
        /// </summary>
        private bool CanExecuteTestAdaptorsCommand(object sender)
        {
            return this.SelectedTable != null && this.SelectedTable.Rows.Count != 0;
        }

        /// <summary>
        /// IsBusy is set synchronously at Send priority before the background work starts, so the
        /// busy indicator shows before validation begins.
        /// </summary>
        internal void ExecuteTestAdaptorsCommand(object parameter)
        {
            this.Dispatcher.Invoke(
                () =>
                    {
                        this.IsBusy = true;
                    },
                    DispatcherPriority.Send);

            // Runs BeginTestingAdaptors on a thread pool thread via the delegate's BeginInvoke;
            // EndTestingAdaptors is the completion callback.
            new TestTheAdaptors(this.BeginTestingAdaptors).BeginInvoke(this.EndTestingAdaptors, null);
        }

        private void BeginTestingAdaptors()
        {
            this.BusyMessage = Resources.NetSuiteTestingDefaultBusyMessage;
            // The short pause gives the UI time to render the busy message before validation takes
            // the dispatcher.
            Thread.Sleep(200);
            // ValidateRows runs on the UI thread, because rows are bound to the grid.
            this.Dispatcher.Invoke(
                () =>
                {
                    if (this.SelectedTable != null)
                    {
                        this.SelectedTable.ValidateRows();
                    }
                },
                DispatcherPriority.Send);
        }

        /// <summary>
        /// EndInvoke is required to complete the asynchronous call; it rethrows any exception from
        /// BeginTestingAdaptors, which is logged here; IsBusy is reset either way.
        /// </summary>
        private void EndTestingAdaptors(IAsyncResult result)
        {
            try
            {
                ((TestTheAdaptors)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error("Testing adaptors failed.", ex);
            }
            finally
            {
                this.Dispatcher.Invoke(
                () =>
                {
                    this.IsBusy = false;
                },
                DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Rebuilds the connection list and picks or builds the table for the selected connection.
        /// Without a document, it clears all tables and connections instead. IsLoading blocks
        /// reentry.
        /// </summary>
        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");

            if (this.Document != null && !this.IsLoading)
            {
                this.IsLoading = true;
                try
                {

                // Cover the default configuration for the specific adaptor
                AreRowsExcluded = false;

                // Collect the connection(s) related to the adaptor
                this.GetConnections();

                // Reset the connection dependent properties in the view
                this.OnPropertyChanged("IsEnabledConnections");

                if (this.SelectedConnection != null)
                {
                    // Determine if there is a table for the selected connection
                   var createATable = false;
                    // A table is created when none exist or when no existing table matches the
                    // selected connection's UniqueId.
                    if (this.Tables == null ||
                        this.Tables.Count == 0) // If no tables at all - create it
                    {
                        this.Tables = new ObservableCollection<MultiAdaptorConfigurationTableViewModel>();
                        createATable = true;
                    }
                    else if (this._selectedConnection != null)
                    {
                        createATable = this.Tables.All(
                            ta => ta.Connection.UniqueId != this._selectedConnection.UniqueId);
                    }
                    else
                    {
                        createATable = true;
                    }

                    // Create a new table or set an existing one.
                    if (createATable)
                    {
                        // This is done to ensure all the elements in the Unity Container that do not expect a connection to be passed in are still resolved as they
                        // already are elsewhere. However, rather than allowing the Container to create with the Resolve() calls without passing in a specific connection
                        // (i.e the first one in the list of configured connections) let's use the one the Document currently has specified
                        var unityOverrides = new ParameterOverrides
                        {
                            {
                                "conn",
                                this._selectedConnection
                            },
                            {
                                "parent",
                                this
                            },
                            {
                                "showTable",
                                true
                            }
                        };

                        // If a Document is loaded and the user changes the connection - wipeout the table data first to avoid the obvious issue of displaying the stale information
                        // of the previous Connection - This also avoids the odd behaviour of the Container - see comment below
                        if (this.SelectedTable != null && this.SelectedTable.Connection != this._selectedConnection)
                        {
                            // The order of steps is fixed: clear the row properties, then the
                            // rows, then the columns, and only then drop the selection, so the
                            // grid never shows the previous connection's data.
                            this.SelectedTable.ClearDynamicPropertiesOfRows();
                            this.SelectedTable.Rows.Clear();
                            this.SelectedTable.ClearColumnsAndItsProperties();
                            this.SelectedTable = null;
                        }
                        
                        // This call to the container uses the specific connection passed in the overrides to ensure the table's Connection is set accordingly and the call to load
                        // the rows gets a connection to pass to the adaptor to establish mapping, etc. - If we do not pass in the override then when the container constructs the 
                        // call uses the "..(params IGenericDataConnection[] conns)...." overload resolution which seems to not accept implicit casts from the IGenericDataconnection
                        // interface to the specific concrete NetSuiteDataConnection and hence it is null. 
                        var dataTable = this._container.Resolve<MultiAdaptorConfigurationTableViewModel>(unityOverrides.OnType<MultiAdaptorConfigurationTableViewModel>());

                        dataTable.Initialise();
                        this.Tables.Add(dataTable);
                        this.SelectedTable = dataTable;
                    }
                    else
                    {
                        // There is at most one table per connection UniqueId, and this picks it
                        // when switching back to a connection seen before.
                        var dataTable = this.Tables.Where(tab => tab.Connection.UniqueId == this._selectedConnection.UniqueId)
                                                    .FirstOrDefault();
                        if (dataTable != null)
                        {
                            // If there a table when the connection has changed or the connection has changed since the table was created last
                            if (this.SelectedTable != null && this.SelectedTable.Connection != this._selectedConnection)
                            {
                                this.SelectedTable.ClearDynamicPropertiesOfRows();
                                this.SelectedTable.Rows.Clear();
                                this.SelectedTable.ClearColumnsAndItsProperties();
                                this.SelectedTable = null;

                                dataTable.LoadRows();
                                this.SelectedTable = dataTable;
                            }
                            else if (dataTable.IsConnectionChanged(this._selectedConnection))
                            {
                                // Clear out the stale data first, otherwise old rows will appear in the selected table until new rows are added from below code..
                                this.SelectedTable.ClearDynamicPropertiesOfRows();
                                this.SelectedTable.Rows.Clear();
                                this.SelectedTable.ClearColumnsAndItsProperties();
                                this.SelectedTable = null;

                                // Remove stale mapped data from the relevant table
                                dataTable.ClearDynamicPropertiesOfRows();
                                dataTable.Rows.Clear();
                                dataTable.ClearColumnsAndItsProperties();

                                this.Tables.Remove(dataTable);
                                this.OnPropertyChanged("Tables");

                                // Construct and configure a new table for the new connection
                                var unityOverrides = new ParameterOverrides
                                {
                                    {
                                        "conn",
                                        this.Document.Connections.Items.Single(conn => conn.UniqueId == _selectedConnection.UniqueId)
                                    },
                                    {
                                        "parent",
                                        this
                                    },
                                    { "showTable",
                                        true
                                    }
                                };

                                var newTable = this._container.Resolve<MultiAdaptorConfigurationTableViewModel>(unityOverrides.OnType<MultiAdaptorConfigurationTableViewModel>());

                                newTable.Initialise();
                                this.Tables.Add(newTable);
                                this.SelectedTable = newTable;
                            }
                            else
                            {
                                // Clear out the existing grid before loading rows again into the same table
                                if (this.SelectedTable != null)
                                {
                                    this.SelectedTable.ClearDynamicPropertiesOfRows();
                                    this.SelectedTable.ClearColumnsAndItsProperties();
                                    this.SelectedTable = null;
                                }
                               
                                dataTable.LoadRows();
                                this.SelectedTable = dataTable;
                            }
                        }
                    }
                }
                else
                {
                    // If there are no connections - make sure the tables are empty
                    if (this.Tables != null && this.Tables.Count > 0)
                    {
                        this.Tables.ToList().ForEach(tab =>
                        {
                            if (tab.Rows != null && tab.Rows.Count > 0)
                            {
                                tab.Rows.Clear();
                            }
                        });
                        this.Tables.Clear();
                    }
                }

                }
                finally
                {
                    this.IsLoading = false;
                }
            }
            else if (this.Document == null)
            {
                this.IsLoading = true;

                // If a document has not been loaded - zap everything
                if (this.Tables != null && this.Tables.Count > 0)
                {
                    this.Tables.ToList().ForEach(tab =>
                    {
                        if (tab.Rows != null && tab.Rows.Count > 0)
                        {
                            tab.Rows.Clear();
                        }
                    });
                    this.Tables.Clear();
                }

                this._connections = new ObservableCollection<NetSuiteDataConnection>();
                this.OnPropertyChanged("Connections");

                this.SelectedConnection = null;
                this.IsLoading = false;
            }

            // Rebind must run on the UI thread; Grid is null when no table is selected.
            this.Dispatcher.Invoke(() =>
            {
                if (this.Grid != null)
                {
                    //// Ensure the binding is done with the Dispatcher
                    this.Grid.Rebind();
                }
            }, DispatcherPriority.Send);

            //// Need to put this here to make sure bindings are updated correctly in the general configuration container config wherever this needs to be configured again.
            //// Reason: When there is no connection - this is configured to not show a view of the Table(hides it) - If this is not done here - the last active table
            //// remains visible and the same old view. Looks like a cached table view.
            this.OnPropertyChanged("Tables"); 
            this.OnPropertyChanged("IsEnabledConnections");

            Log.InfoFormat("Exiting LoadRows()");
        }


        protected override void OnPropertyChanged(PropertyChangedEventArgs ev)
        {
            base.OnPropertyChanged(ev);

            switch (ev.PropertyName)
            {
                case "SelectedConnection":
                    // Skips the cross-adaptor event during GetConnections and when the selection
                    // was cleared.
                    if (this._isConnectionInitializationInProgress) return;
                    if (this.SelectedConnection == null) return;

                    // Raise an event to select another connection for all the other adaptors
                    DomainEvents.Raise(new DataAdaptorsConfigurationChangedEvent());
                    break;
                case "SelectedTable":
                    // Grid is computed from SelectedTable, so its binding must be refreshed
                    // whenever the table changes.
                    this.OnPropertyChanged("Grid");
                    break;
                case "Document":
                    if(this.Document == null)
                    {
                        this.OnPropertyChanged("SelectedConnection");
                    }
                    break;
            }
        }

        public override Visibility ConnectionsVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        public override String AdaptorType
        {
            get
            {
                return typeof(NetSuiteDataAdaptor).FullName;
            }
        }

        /// <summary>
        /// Provide the export source type to use when exporting the current grid contents
        /// </summary>
        public override GridViewExportSource ExportSource
        {
            get { return GridViewExportSource.NetSuite; }
        }

        /// <summary>
        /// Creates a specific data connection from the plain one that is returned with the sorted generic connections.
        /// </summary>
        public NetSuiteDataConnection CreateConnection(IGenericDataConnection connection)
        {
            return this._connectionFactory.CreateFrom(connection);
        }

        public bool DoesAdaptorUsesCellText()
        {
            return false;
        }

        private delegate void TestTheAdaptors();
    }
}
