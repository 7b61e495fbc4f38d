/*
 * Drives an HFM export configuration window. It lists the stored connections of the provider's
 * type, keeps one of them selected, and keeps one table view model per connection in Tables,
 * showing the selected table through the view's RadGridView. LoadRows is the entry point: it
 * rebuilds Connections through GetConnections and then builds a table through the Unity container,
 * reloads an existing table, or clears the tables when there is no connection or no document. The
 * flag _isConnectionInitializationInProgress keeps the selection changes made inside
 * GetConnections from raising a configuration-changed event. Testing starts a delegate with
 * BeginInvoke, which runs ValidateRows back on the dispatcher; IsBusy is set before and reset in
 * EndTestingAdaptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using System.Threading;
using System.Xml;
using Telerik.Windows.Data;
using System.ComponentModel;
using SuccincT.Functional;
using Common.ViewModelInfrastructure;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;
using DataAdaptors.Common.Contracts;
using Telerik.Windows.Controls;
using Data;
using Unity;
using Unity.Resolution;
using Services.Presentation.Contracts;
using Services.Contracts.Data;
using System.Windows;
using Data.Interfaces;

using Common;
using Common.Events;
using Services;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common;
using Services.Contracts.Validation;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Mapping;
using System.Windows.Controls;
using Common.Enums;
using log4net;
using CommonServiceLocator;
using HFM.BaseClasses;
using HFM.DataConnections;
using System.Windows.Threading;
using Services.Application.Contracts.Events;
using DataAdaptors.Common.BaseClasses;
using Polly;

namespace HFM
{
    /// <summary>
    ///  ViewModel for <see cref="HFMMultiAdaptorConfigurationView"/> used for exporting data in HFM.
    /// </summary>
    public abstract class MultiAdaptorConfigurationViewModel : DataAdaptors.Common.BaseClasses.BaseMultiAdaptorConfigurationViewModel
    {
        /// <summary>
        /// Taken from the service locator rather than the constructor; LoadRows uses it to resolve
        /// MultiAdaptorConfigurationTableViewModel with parameter overrides.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Holds the last name read from a non-null SelectedConnection, so SelectedConnectionName
        /// can still show that name while connections exist but the selection is null.
        /// </summary>
        private string _selectedConnectionNameActual = null;
        /// <summary>
        /// Set true only for the span of GetConnections and read by OnPropertyChanged; volatile
        /// means each read sees the latest write from any thread.
        /// </summary>
        volatile bool _isConnectionInitializationInProgress = false;

        protected MultiAdaptorConfigurationViewModel(IDataService dataService, IDocumentEditorState documentEditorState) : 
            base(dataService, documentEditorState)
        {
            // CanExecuteTestAdaptorsCommand allows the command only when the selected table has
            // rows.
            TestAdaptorsCommand = new DelegateCommand(ExecuteTestAdaptorsCommand, CanExecuteTestAdaptorsCommand);

            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            IsBusy = false;
        }

        public abstract override Visibility ConnectionsVisibility { get; }

        public abstract override string AdaptorType { get; }

        public abstract HFMConnectionBase CreateConnection(IGenericDataConnection connection);

        public abstract bool DoesAdaptorUsesCellText();

        /// <summary>
        /// Returns connection selected for export as string.
        /// </summary>
        public override string SelectedConnectionName
        {
            get
            {
                // Cases: with no connections the resource text is returned; with connections and a
                // selection, that connection's name is returned and cached; with connections, no
                // selection and a cached name, the cached name is returned.
                string selCon = HFM.Properties.Resources.NoConnectionsAvailableText;
                if (Connections != null && Connections.Count > 0)
                {
                    if (SelectedConnection == null && !string.IsNullOrEmpty(_selectedConnectionNameActual))
                    {
                        selCon = _selectedConnectionNameActual;
                    }
                    else
                    {
                        selCon = SelectedConnection.Name;
                        _selectedConnectionNameActual = selCon;
                    }
                }
                return selCon;
            }
        }

        /// <summary>
        /// Indicates whether the connection selection is enabled.
        /// </summary>
        public bool IsEnabledConnections => !IsLoading && Connections != null && Connections.Count > 0;

        /// <summary>
        /// Set by the subclass constructor; Grid searches it for the RadGridView.
        /// </summary>
        public UserControl View { get; set; }

        /// <summary>
        /// Set by the subclass constructor; its type name filters the connections in
        /// GetConnections.
        /// </summary>
        public IConnectionProvider Provider { get; set; }

        /// <summary>
        /// Tables shown in the configuration window.
        /// </summary>
        public ObservableCollection<MultiAdaptorConfigurationTableViewModel> Tables { get; set; }

        private MultiAdaptorConfigurationTableViewModel _selectedTable;

        /// <summary>
        /// The selected table
        /// </summary>
        public MultiAdaptorConfigurationTableViewModel SelectedTable
        {
            get => _selectedTable;
            // The setter raises the change even when the same table is assigned, and
            // OnPropertyChanged then raises Grid as well.
            set
            {
                _selectedTable = value;
                OnPropertyChanged(nameof(SelectedTable));
            }
        }

        /// <summary>
        /// LoadRows resets it to false at the start of a full load, and GetConnections sets it to
        /// true when the selected connection is closed.
        /// </summary>
        bool _areRowsExcluded;

        /// <summary>
        /// Indicates whether some rows are excluded in the export configuration window.
        /// </summary>
        public bool AreRowsExcluded
        {
            get => _areRowsExcluded;
            set
            {
                _areRowsExcluded = value;
                OnPropertyChanged(nameof(AreRowsExcluded));
            }
        }

        /// <summary>
        /// GetConnections and the no-document branch of LoadRows assign the field directly and
        /// raise the Connections change by hand, so the list is filled before bindings see it.
        /// </summary>
        private ObservableCollection<HFMConnectionBase> _connections;

        /// <summary>
        /// Sorted observable collection of <see cref="HFMConnectionBase"/> objects.
        /// </summary>
        public ObservableCollection<HFMConnectionBase> Connections
        {
            get { return _connections; }
            set
            {
                _connections = value;
                OnPropertyChanged(nameof(Connections));
            }
        }

        private HFMConnectionBase _selectedConnection;

        /// <summary>
        /// Gets or sets SelectedConnection
        /// </summary>
        public HFMConnectionBase SelectedConnection
        {
            get { return _selectedConnection; }
            set
            {
                // When SetValue returns false, SelectedConnectionName is not raised again.
                if (!SetValue(ref _selectedConnection, value)) return;

                OnPropertyChanged(nameof(SelectedConnectionName));
            }
        }

        /// <summary>
        /// Returns null until both View and SelectedTable are set; otherwise it looks up the
        /// RadGridView in View on each read. The setter ignores the value.
        /// </summary>
        public override RadGridView Grid
        {
            get
            {
                RadGridView grid = null;

                if (View != null && SelectedTable != null)
                    grid = View.FindChildByType<RadGridView>();

                return grid;
            }
            set { }
        }

        internal void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            // Dispatcher.Invoke blocks the caller until the message is set on the dispatcher
            // thread at Background priority. For example, (3, 10) passes 3 and 10 as format
            // arguments 0 and 1.
            Dispatcher.Invoke(() =>
            {
                BusyMessage = string.Format(HFM.Properties.Resources.HFMTestingAdaptorsBusyMessage,
                                                numberOfRowsValidated, totalNumberOfRowsToValidate);
            }, DispatcherPriority.Background);
        }

        private void ResetGrid()
        {
            // Each read of Grid repeats the lookup in View; Rebind makes the grid re-read its
            // items.
            if (Grid != null)
            {
                Grid.Rebind();
            }
        }

        internal void RaiseSelectionChanged(RadGridView grid)
        {
            if (grid != null)
            {
                // Collects the anchor ids of the selected rows and raises one scroll request for
                // them; Cast throws if a selected item is not a
                // MultiAdaptorConfigurationRowViewModel.
                List<string> rowIds = grid.SelectedItems.Cast<MultiAdaptorConfigurationRowViewModel>()
                        .Select(item => item.Anchor.Id).ToList();
                RaiseScrollToAnchors(new ScrollToAnchorEventArgs { AnchorIds = rowIds });
            }
        }

        internal void GetConnections()
        {
            // Raised before any SelectedConnection assignment below, so those assignments raise no
            // configuration-changed event.
            _isConnectionInitializationInProgress = true;
            // A new collection replaces the old one, and the field is used instead of the
            // property, so Connections is raised once after the list is filled.
            _connections = new ObservableCollection<HFMConnectionBase>();

            // Only stored connections whose type name matches the provider's are listed, already
            // sorted by name.
            var sortedConnections = GetGenericConnectionsSortedByName(Provider.GetInfo().TypeName);

            foreach (IGenericDataConnection conn in sortedConnections)
            {
                // Connections already of the HFM type are kept as they are; the others are wrapped
                // by the subclass's CreateConnection.
                HFMConnectionBase dataConnect = conn as HFMConnectionBase ?? CreateConnection(conn);
                _connections.Add(dataConnect);
            }
            OnPropertyChanged(nameof(Connections));

            // With no earlier selection, the first connection is taken, or null when the list is
            // empty.
            if (_selectedConnection == null)
            {
                SelectedConnection = _connections.FirstOrDefault();
            }
            else
            {
                //reselect the connection
                var conn = _connections.FirstOrDefault(n => n.Name == _selectedConnection.Name);
                // The new list holds different objects, so the earlier selection is matched by
                // name. For example, an earlier B among A, B, C selects B; an earlier D selects A.
                SelectedConnection = conn ?? _connections.FirstOrDefault();
            }

            // A closed connection means its rows cannot be exported, so the UI is told that rows
            // are excluded.
            if (_selectedConnection != null && _selectedConnection.ConnectionState == HFM.Helpers.Enums.HFMConnectionState.ConnectionClosed)
            {
                AreRowsExcluded = true;
            }

            // After this point, SelectedConnection changes raise the configuration-changed event
            // again.
            _isConnectionInitializationInProgress = false;
        }

        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");
            // The full reload runs only when there is a document and no load is in progress, so
            // IsLoading also guards against re-entry. When a load is in progress, only the grid
            // reset and notifications at the end run.
            if (Document != null && !IsLoading)
            {
                IsLoading = true;
                try
                {

                // Cleared before GetConnections, which sets it again if the selected connection is
                // closed.
                AreRowsExcluded = false;

                GetConnections();

                // IsEnabledConnections depends on IsLoading and Connections, so it is raised again
                // after the list changes; it reads false while this load runs.
                OnPropertyChanged(nameof(IsEnabledConnections));

                if (SelectedConnection != null)
                {
                    bool resolveTable;
                    // resolveTable is true when there are no tables yet, or when no existing table
                    // has the selected connection's UniqueId; in those cases a new table is built.
                    if (Tables == null || Tables.Count == 0)
                    {
                        Tables = new ObservableCollection<MultiAdaptorConfigurationTableViewModel>();
                        resolveTable = true;
                    }
                    else if (_selectedConnection != null)
                    {
                        resolveTable = !Tables.Any(ta => ta.Connection.UniqueId == _selectedConnection.UniqueId);
                    }
                    else
                    {
                        resolveTable = true;
                    }

                    if (resolveTable)
                    {
                        // Unity passes these values to the table view model's constructor
                        // parameters named conn, parent and showTable.
                        var parameterOverrides = new ParameterOverrides
                        {
                            { "conn", _selectedConnection},
                            { "parent", this },
                            { "showTable", true }
                        };

                        // A shown table that belongs to a different connection is emptied and
                        // deselected before the new table replaces it; it stays in Tables.
                        if (SelectedTable != null && SelectedTable.Connection != _selectedConnection)
                        {
                            SelectedTable.ClearDynamicPropertiesOfRows();
                            SelectedTable.Rows.Clear();
                            SelectedTable.ClearColumnsAndItsProperties();
                            SelectedTable = null;
                        }

                        // Initialise runs before the table is added and selected, so the table is
                        // set up by the time the SelectedTable change reaches the grid.
                        MultiAdaptorConfigurationTableViewModel oTableViewModel = _container.Resolve<MultiAdaptorConfigurationTableViewModel>(parameterOverrides.OnType<MultiAdaptorConfigurationTableViewModel>());
                        oTableViewModel.Initialise();

                        Tables.Add(oTableViewModel);
                        SelectedTable = oTableViewModel;
                    }
                    else
                    {
                        // A table for this connection already exists; the branches below handle
                        // three cases: another table is shown, the table's connection has changed,
                        // or the table is current.
                        var tableViewModel = Tables.Where(tab => tab.Connection.UniqueId == _selectedConnection.UniqueId).FirstOrDefault();

                        if (tableViewModel != null)
                        {
                            // First case: the shown table belongs to another connection, so it is
                            // emptied, and the matching table reloads its rows and becomes
                            // selected.
                            if (SelectedTable != null && SelectedTable.Connection != _selectedConnection)
                            {
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.Rows.Clear();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;

                                tableViewModel.LoadRows();
                                SelectedTable = tableViewModel;
                            }
                            else if (tableViewModel.IsConnectionChanged(_selectedConnection))
                            {
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.Rows.Clear();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;

                                tableViewModel.ClearDynamicPropertiesOfRows();
                                tableViewModel.Rows.Clear();
                                tableViewModel.ClearColumnsAndItsProperties();

                                Tables.Remove(tableViewModel);
                                OnPropertyChanged(nameof(Tables));

                                // The fresh table gets the document's connection with the same
                                // UniqueId; Single throws if there is no match or more than one.
                                var parameterOverrides = new ParameterOverrides
                                {
                                    { "conn", Document.Connections.Items.Single(conn => conn.UniqueId == _selectedConnection.UniqueId) },
                                    { "parent", this },
                                    { "showTable", true }
                                };

                                MultiAdaptorConfigurationTableViewModel oTableViewModel = _container.Resolve<MultiAdaptorConfigurationTableViewModel>(parameterOverrides.OnType<MultiAdaptorConfigurationTableViewModel>());
                                oTableViewModel.Initialise();

                                Tables.Add(oTableViewModel);
                                SelectedTable = oTableViewModel;
                            }
                            else
                            {
                                // Third case: the shown table's rows stay, and only its dynamic
                                // properties and columns are cleared before the table reloads its
                                // rows and is selected again.
                                if (SelectedTable != null)
                                {
                                    SelectedTable.ClearDynamicPropertiesOfRows();
                                    SelectedTable.ClearColumnsAndItsProperties();
                                    SelectedTable = null;
                                }
                                tableViewModel.LoadRows();
                                SelectedTable = tableViewModel;
                            }
                        }
                    }
                }
                else
                {
                    // With no selected connection, the rows of each table are cleared and then
                    // Tables is emptied; ToList is needed for List.ForEach.
                    if (Tables != null && Tables.Count > 0)
                    {
                        Tables.ToList().ForEach(tab => {
                            if (tab.Rows != null && tab.Rows.Count > 0)
                            {
                                tab.Rows.Clear();
                            }
                        });
                        Tables.Clear();
                    }
                }
                }
                finally
                {
                    // Resetting IsLoading in finally means a failed load does not leave the
                    // re-entry guard set.
                    IsLoading = false;
                }
            }
            else if (Document == null)
            {
                // With no document, IsLoading is held true while tables, connections and the
                // selection are cleared, so IsEnabledConnections reads false meanwhile.
                IsLoading = true;

                if (Tables != null && Tables.Count > 0)
                {
                    Tables.ToList().ForEach(tab => {
                        if (tab.Rows != null && tab.Rows.Count > 0)
                        {
                            tab.Rows.Clear();
                        }
                    });
                    Tables.Clear();
                }

                _connections = new ObservableCollection<HFMConnectionBase>();
                OnPropertyChanged(nameof(Connections));
                // OnPropertyChanged raises the domain event only for a non-null connection, so
                // clearing the selection raises none.
                SelectedConnection = null;

                IsLoading = false;
            }

            // Runs after every branch, including the skipped load, synchronously on the dispatcher
            // at Send priority.
            Dispatcher.Invoke(() => { ResetGrid(); }, DispatcherPriority.Send);

            // Raised after the branches so bindings read the final Tables and the enable state
            // with IsLoading back to false.
            OnPropertyChanged(nameof(Tables));
            OnPropertyChanged(nameof(IsEnabledConnections));
            Log.InfoFormat("Exiting LoadRows()");
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs ev)
        {
            // The base handling runs first, and then the follow-on notifications for dependent
            // properties.
            base.OnPropertyChanged(ev);
            switch (ev.PropertyName)
            {
                case nameof(SelectedConnection):
                    // The configuration-changed event is raised only for a non-null selection made
                    // outside GetConnections.
                    if (!_isConnectionInitializationInProgress)
                    {
                        if (SelectedConnection != null)
                        {
                            DomainEvents.Raise(new DataAdaptorsConfigurationChangedEvent());
                        }
                    }
                    break;
                case nameof(SelectedTable):
                    // Grid is derived from SelectedTable, so a table change raises Grid too.
                    OnPropertyChanged(nameof(Grid));
                    break;
                case nameof(Document):
                    // When the document is cleared, SelectedConnection is raised again, which goes
                    // through the case above and raises the event if a connection is still
                    // selected.
                    if (Document == null)
                    {
                        OnPropertyChanged(nameof(SelectedConnection));
                    }
                    break;
                default:
                    break;
            }
        }

        private bool CanExecuteTestAdaptorsCommand(object sender)
        {
            return SelectedTable != null && SelectedTable.Rows.Count > 0;
        }

        internal void ExecuteTestAdaptorsCommand(object parameter)
        {
            // IsBusy is set synchronously on the dispatcher before the background work starts.
            Dispatcher.Invoke(() => { IsBusy = true; }, System.Windows.Threading.DispatcherPriority.Send);

            // BeginInvoke runs BeginTestingAdaptors on a thread-pool thread and calls
            // EndTestingAdaptors when it finishes.
            TestTheAdaptors handler = new TestTheAdaptors(BeginTestingAdaptors);
            handler.BeginInvoke(EndTestingAdaptors, null);
        }

        /// <summary>
        /// The delegate type whose BeginInvoke and EndInvoke carry the asynchronous test run.
        /// </summary>
        delegate void TestTheAdaptors();

        private void BeginTestingAdaptors()
        {
            // Set directly on the worker thread, whereas UpdateBusyMessage goes through the
            // dispatcher.
            BusyMessage = HFM.Properties.Resources.HFMTestingDefaultBusyMessage;
            // After a 200 ms wait, ValidateRows runs on the dispatcher thread at Send priority,
            // and the worker blocks until it ends.
            Thread.Sleep(200);

            Dispatcher.Invoke(() =>
            {
            if(SelectedTable != null)
                SelectedTable.ValidateRows();
            }, System.Windows.Threading.DispatcherPriority.Send);
        }
        private void EndTestingAdaptors(IAsyncResult result)
        {
            // The cast back to AsyncResult recovers the started delegate, which is needed to call
            // EndInvoke on it.
            System.Runtime.Remoting.Messaging.AsyncResult res = (System.Runtime.Remoting.Messaging.AsyncResult)result;
            TestTheAdaptors action = (TestTheAdaptors)res.AsyncDelegate;
            // EndInvoke rethrows any exception from the background call, which is logged here;
            // IsBusy is reset either way.
            try
            {
                action.EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error("Testing adaptors failed.", ex);
            }
            finally
            {
                Dispatcher.Invoke(() => { IsBusy = false; }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        public IGenericDataObject GetMappedValueDataObjects(IGenericDataObject dataObj, IRatDocument document, HFMConnectionBase connection)
        {
            // Looks up the adaptor registered for the object's AdaptorType and casts it to
            // HFMDataAdaptorBase, which throws InvalidCastException for other adaptor types; the
            // Document property is passed on.
            return ((HFMDataAdaptorBase)DataService.GetAdaptor(dataObj.AdaptorType)).GetMappedValueDataObjects(dataObj, Document, connection);
        }

        /// <summary>
        /// One logger is shared by all instances and subclasses, named after this base class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(MultiAdaptorConfigurationViewModel));
    }
}
