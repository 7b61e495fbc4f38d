/*
 * Configures OneStream data adaptors for the open document, one table per connection. LoadRows
 * rebuilds the connection list from the data service, restores the previous selection by name, and
 * then creates, reloads or rebuilds the table view model for the selected connection in Tables.
 * The test command validates the selected table's rows on a thread pool thread while IsBusy is
 * set. The OnPropertyChanged override chains notifications: clearing Document re-raises
 * SelectedConnection, a non-null SelectedConnection raises a domain event, and SelectedTable
 * re-raises Grid. IsLoading keeps LoadRows from running again while it is already loading.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using Common.Events;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using EnsureThat;
using log4net;
using Unity;
using OneStream.Models;
using OneStream.Services;
using Services.Application.Contracts.Events;
using Services.Contracts.Data;
using Services.Presentation.Contracts;
using ChildrenOfTypeExtensions = Telerik.Windows.Controls.ChildrenOfTypeExtensions;

namespace OneStream.MultiDataAdaptorConfiguration
{
    /// <summary>
    /// Owns one MultiAdaptorTableViewModel per connection and shows the one for the selected
    /// connection.
    /// </summary>
    public sealed class MultiAdaptorConfigurationViewModel : BaseMultiAdaptorConfigurationViewModel
    {
        /// <summary>
        /// Shared by all instances; records entry to and exit from LoadRows and failures of the
        /// adaptor test.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(MultiAdaptorConfigurationViewModel));
        /// <summary>
        /// Builds each table view model from its connection, this owner and a true flag.
        /// </summary>
        private readonly Func<MultiAdaptorTableViewModelParameters, MultiAdaptorTableViewModel> _multiAdaptorTableViewModelFactory;
        private readonly IDataConnectionFactory<OneStreamDataConnection> _dataConnectionFactory;
        /// <summary>
        /// Filled on first read of Provider and reused afterwards.
        /// </summary>
        private OneStreamConnectionProvider _provider;
        private MultiAdaptorTableViewModel _selectedTable;
        private bool _areRowsExcluded;

        /// <summary>
        /// Ensure throws for a null connection factory or table factory. The view is resolved from
        /// the container here, so every instance gets its view at construction.
        /// </summary>
        public MultiAdaptorConfigurationViewModel(
            Unity.IUnityContainer container,
            IDataService dataService,
            IDocumentEditorState documentEditorState,
            IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory,
            Func<MultiAdaptorTableViewModelParameters, MultiAdaptorTableViewModel> multiAdaptorTableViewModelFactory)
            : base(dataService, documentEditorState)
        {
            Ensure.That(dataConnectionFactory, nameof(dataConnectionFactory)).IsNotNull();
            Ensure.That(multiAdaptorTableViewModelFactory, nameof(multiAdaptorTableViewModelFactory)).IsNotNull();

            View = container.Resolve<MultiAdaptorConfigurationView>();
            _dataConnectionFactory = dataConnectionFactory;
            _multiAdaptorTableViewModelFactory = multiAdaptorTableViewModelFactory;
            TestAdaptorsCommand = new DelegateCommand(DoTestAdaptorsAsync, CanTestAdaptors);
            IsBusy = false;
        }

        /// <inheritdoc />
        public override string SelectedConnectionName => SelectedConnection != null
            ? SelectedConnection.Name
            : DataAdaptors.Common.Properties.Resources.NoConnectionsAvailableText;

        /// <inheritdoc />
        public override Visibility ConnectionsVisibility => Visibility.Visible;

        /// <summary>
        /// Computed, so LoadRows raises its change by hand. It is false while loading, with no
        /// connection list, or with an empty one.
        /// </summary>
        public bool IsEnabledConnections => !IsLoading && Connections != null && Connections.Count > 0;

        /// <summary>
        /// Gets the view for this view model.
        /// </summary>
        public new MultiAdaptorConfigurationView View { get; set; }

        /// <summary>
        /// The provider is fetched on first access and cached. The cast throws InvalidCastException
        /// if the service returns another provider type.
        /// </summary>
        internal OneStreamConnectionProvider Provider => _provider ?? (_provider =
            (OneStreamConnectionProvider)DataService.GetConnectionProvider(OneStreamConnectionProvider.ConnectionType));

        /// <inheritdoc />
        public override string AdaptorType => typeof(OneStreamDataAdaptor).FullName;

        public ObservableCollection<MultiAdaptorTableViewModel> Tables { get; set; }

        public MultiAdaptorTableViewModel SelectedTable
        {
            get => _selectedTable;
            set => SetValue(ref _selectedTable, value);
        }

        /// <summary>
        /// Gets or sets a value to indicate if the rows are excluded.
        /// </summary>
        public bool AreRowsExcluded
        {
            get => _areRowsExcluded;
            set => SetValue(ref _areRowsExcluded, value);
        }

        /// <inheritdoc/>
        public override GridViewExportSource ExportSource => GridViewExportSource.OneStream;

        private ObservableCollection<OneStreamDataConnection> _connections;
        public ObservableCollection<OneStreamDataConnection> Connections
        {
            get => _connections;
            set => SetValue(ref _connections, value);
        }

        private OneStreamDataConnection _selectedConnection;
        public OneStreamDataConnection SelectedConnection
        {
            get => _selectedConnection; 
            set
            {
                // SetValue returning false means the value did not change, so no extra
                // notification is sent.
                if (!SetValue(ref _selectedConnection, value))
                {
                    return;
                }

                // SelectedConnectionName is derived from SelectedConnection, so its change has to
                // be raised here.
                OnPropertyChanged(nameof(SelectedConnectionName));
            }
        }

        /// <summary>
        /// The getter searches View's visual tree for the first RadGridView, but only while a table
        /// is selected. The setter discards any value.
        /// </summary>
        public override Telerik.Windows.Controls.RadGridView Grid
        {
            get => View != null && SelectedTable != null
                ? ChildrenOfTypeExtensions.FindChildByType<Telerik.Windows.Controls.RadGridView>(View)
                : null;
            set
            {
            }
        }

        /// <summary>
        /// Updates the message to show when they are validating the rows.
        /// </summary>
        /// <param name="numberOfRowsValidated">The number of rows that have been validated.</param>
        /// <param name="totalNumberOfRowsToValidate">The total number of rows to validate.</param>
        internal void UpdateBusyMessage(int numberOfRowsValidated, int totalNumberOfRowsToValidate)
        {
            // For example, 40 rows done out of 200 formats 40 and 200 into the resource's two
            // placeholders.
            BusyMessage = string.Format(DataAdaptors.Common.Properties.Resources.TestingAdaptorsBusyMessage, numberOfRowsValidated, totalNumberOfRowsToValidate);
        }

        internal void RaiseSelectionChanged(Telerik.Windows.Controls.RadGridView grid)
        {
            if (grid == null)
            {
                return;
            }

            // Every selected grid item must be a row view model, or Cast throws. The anchor ids of
            // the selected rows are sent so the document scrolls to them.
            var anchorList = grid.SelectedItems.Cast<MultiAdaptorConfigurationRowViewModel>().Select(item => item.Anchor.Id).ToList();
            RaiseScrollToAnchors(new Data.ScrollToAnchorEventArgs { AnchorIds = anchorList });
        }

        internal void InitializeConnections()
        {
            var sortedConnections = GetGenericConnectionsSortedByName(typeof(OneStreamConnectionProvider).AssemblyQualifiedName);

            // Assigned to the field, bypassing SetValue, which is why Connections is raised by
            // hand on the next call.
            _connections = new ObservableCollection<OneStreamDataConnection>();
            foreach (var conn in sortedConnections)
            {
                _connections.Add(_dataConnectionFactory.FromGenericConnection(conn));
            }

            OnPropertyChanged(nameof(Connections));

            // This also sets the field directly, so no SelectedConnection notification and no
            // domain event follow from it.
            RestoreSelectedConnection();

            // Rows are marked excluded only when the chosen connection is Opened. LoadRows clears
            // the flag before calling this method.
            if (_selectedConnection?.State != ConnectionState.Opened)
            {
                return;
            }

            AreRowsExcluded = true;
        }

        private bool CanTestAdaptors(object sender)
        {
            // Testing is allowed only when a table is selected and holds at least one row.
            return SelectedTable != null && SelectedTable.Rows.Count > 0;
        }

        internal async void DoTestAdaptorsAsync(object parameter)
        {
            BusyMessage = DataAdaptors.Common.Properties.Resources.TestConnectionsBusyMessage;
            IsBusy = true;

            // Validation runs on a thread pool thread so the UI stays responsive. IsBusy is
            // cleared once it ends. Because this method is async void, exceptions are not
            // returned to the caller; they are logged here.
            try
            {
                await Task.Run(() =>
                {
                    // SelectedTable is read on the pool thread when the lambda runs, not when the
                    // task is queued.
                    SelectedTable.ValidateRows();
                });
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
            // The selection is kept by name against the fresh instances. If "A" is still listed,
            // its new instance is chosen; if "A" is gone, the first connection is chosen; an empty
            // list gives null.
            _selectedConnection = _selectedConnection != null
                ? (_connections.FirstOrDefault(c => c.Name == _selectedConnection.Name) ??
                   _connections.FirstOrDefault())
                : _connections.FirstOrDefault();
        }

        /// <inheritdoc />
        public override void LoadRows(CancellationToken ct)
        {
            Log.InfoFormat("Entering LoadRows()");

            // With a document this runs only when not already loading. Otherwise it skips straight
            // to the grid rebind at the end.
            if (Document != null && !IsLoading)
            {
                IsLoading = true;
                try
                {
                AreRowsExcluded = false;

                InitializeConnections();
                this.OnPropertyChanged(() => IsEnabledConnections);
                if (SelectedConnection != null)
                {
                    bool loadTableFlag;

                    // A new table is needed when there are none yet, or when no existing table has
                    // the selected connection's UniqueId.
                    if (Tables == null || Tables.Count == 0)
                    {
                        Tables = new ObservableCollection<MultiAdaptorTableViewModel>();
                        loadTableFlag = true;
                    }
                    else if (_selectedConnection != null)
                    {
                        loadTableFlag = !Tables.Any(ta => ta.Connection.UniqueId == _selectedConnection.UniqueId);
                    }
                    else
                    {
                        loadTableFlag = true;
                    }

                    if (loadTableFlag)
                    {
                        // The connections are compared by reference. The previous table of another
                        // connection is emptied of row properties, rows and columns before it is
                        // deselected.
                        if (SelectedTable != null && SelectedTable.Connection != _selectedConnection)
                        {
                            SelectedTable.ClearDynamicPropertiesOfRows();
                            SelectedTable.Rows.Clear();
                            SelectedTable.ClearColumnsAndItsProperties();
                            SelectedTable = null;
                        }
                        var newTabViewModel = _multiAdaptorTableViewModelFactory(
                            new MultiAdaptorTableViewModelParameters(
                                _selectedConnection, this, true));
                        newTabViewModel.Initialise();
                        Tables.Add(newTabViewModel);
                        SelectedTable = newTabViewModel;
                    }
                    else
                    {
                        // This branch runs only when a table with the selected connection's
                        // UniqueId already exists.
                        var clickedTab = Tables.FirstOrDefault(tab => tab.Connection.UniqueId == _selectedConnection.UniqueId);
                        if (clickedTab != null)
                        {
                            // This switches to another connection's existing table: the old one is
                            // emptied, then the found one reloads its rows.
                            if (SelectedTable != null && SelectedTable.Connection != _selectedConnection)
                            {
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.Rows.Clear();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;

                                clickedTab.LoadRows();
                                SelectedTable = clickedTab;
                            }
                            else if (clickedTab.IsConnectionChanged(_selectedConnection))
                            {
                                // The connection's settings changed, so both the selected and the
                                // found table are emptied and the found one is removed. A new
                                // table is then built from the document's own connection with that
                                // UniqueId. Single throws if there is not exactly one match.
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.Rows.Clear();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;

                                clickedTab.ClearDynamicPropertiesOfRows();
                                clickedTab.Rows.Clear();
                                clickedTab.ClearColumnsAndItsProperties();
                                Tables.Remove(clickedTab);
                                OnPropertyChanged(nameof(Tables));

                                var newTabViewModel = _multiAdaptorTableViewModelFactory(
                                    new MultiAdaptorTableViewModelParameters((OneStreamDataConnection)Document.Connections.Items.Single(conn => conn.UniqueId == _selectedConnection.UniqueId), 
                                        this, true));
                                newTabViewModel.Initialise();
                                Tables.Add(newTabViewModel);
                                SelectedTable = newTabViewModel;
                            }
                            else
                            {
                                // Same connection with unchanged settings: rows are kept, only row
                                // properties and columns are cleared before LoadRows refills the
                                // table.
                                SelectedTable.ClearDynamicPropertiesOfRows();
                                SelectedTable.ClearColumnsAndItsProperties();
                                SelectedTable = null;

                                clickedTab.LoadRows();
                                SelectedTable = clickedTab;
                            }
                        }
                    }
                }
                else
                {
                    // With no selected connection, every table's rows are cleared and the tables
                    // are dropped.
                    if (Tables != null)
                    {
                        foreach (var tabViewModel in Tables)
                        {
                            tabViewModel.Rows?.Clear();
                        }

                        Tables.Clear();
                    }
                }

                }
                finally
                {
                    // This runs even if loading throws, so later LoadRows calls are not blocked.
                    IsLoading = false;
                }
            }
            else if (Document == null)
            {
                // Without a document, the tables, the connection list and the selection are all
                // reset. Setting SelectedConnection through the property also raises
                // SelectedConnectionName.
                IsLoading = true;
                if (Tables != null)
                {
                    foreach (var tabViewModel in Tables)
                    {
                        tabViewModel.Rows?.Clear();
                    }

                    Tables.Clear();
                }

                _connections = new ObservableCollection<OneStreamDataConnection>();
                this.OnPropertyChanged(() => Connections);
                SelectedConnection = null;

                IsLoading = false;
            }

            // Invoke at Send priority runs the rebind on the dispatcher's thread and waits for it
            // to finish. Grid is null when no table is selected, so the rebind is skipped.
            Dispatcher.Invoke(() => Grid?.Rebind(), DispatcherPriority.Send);
            OnPropertyChanged(nameof(Tables));
            OnPropertyChanged(nameof(IsEnabledConnections));

            Log.InfoFormat("Exiting LoadRows()");
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs ev)
        {
            base.OnPropertyChanged(ev);

            switch (ev.PropertyName)
            {
                case nameof(Document):
                    // When the document is cleared, SelectedConnection is re-raised so that
                    // bindings refresh.
                    if (Document == null)
                    {
                        this.OnPropertyChanged(()=>SelectedConnection);
                    }
                    break;
                case nameof(SelectedConnection):
                    if (SelectedConnection != null)
                    {
                        // Fires only for notifications that pass through here, not for direct
                        // writes to the field in InitializeConnections.
                        DomainEvents.Raise(new DataAdaptorsConfigurationChangedEvent());
                    }
                    break;
                case nameof(SelectedTable):
                    // Grid depends on SelectedTable, so the view is told to re-read it.
                    this.OnPropertyChanged(() => Grid);
                    break;
            }
        }
    }
}
