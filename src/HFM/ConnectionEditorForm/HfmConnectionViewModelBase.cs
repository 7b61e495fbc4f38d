/*
 * Holds the state and commands shared by the add and edit connection forms: endpoint, cluster and
 * application lists, the current selections, POV defaults and a disconnected flag. Endpoints are
 * read from the client endpoints in the executable's WCF configuration and filtered by the
 * parent's contracts. Connecting opens a server connection, shows a login dialog when the cluster
 * needs credentials, and then loads clusters. The selection setters call virtual hooks, which
 * derived classes use to load applications and POV defaults in turn. The commands call virtual or
 * abstract members that derived classes override, and every busy token is scoped to the parent's
 * busy key.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel.Configuration;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Commands;
using Common.Collections;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using EnsureThat;
using FluentValidation;
using GalaSoft.MvvmLight.CommandWpf;
using HFM.Data;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using HFM.SetPOVDefaults;
using JetBrains.Annotations;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using SuccincT.Functional;
using SuccincT.Options;

namespace HFM.ConnectionEditorForm
{
    /// <summary>
    /// This is the common code for the view model for the connection window for both edit and add functionality.
    /// </summary>

    public abstract class HfmConnectionViewModelBase : ValidatableViewModel
    {
        /// <summary>
        /// This finished task is shared by the default virtual command handlers.
        /// </summary>
        private static readonly Task CompletedTask = Task.FromResult(false);

        private readonly IBusyService _busyService;

        private string _domain;

        private EndpointViewModel _selectedEndpoint;

        private string _selectedApplication;

        private string _selectedCluster;

        private HfmPovDefaults _povDefaults;

        private bool _isDisconnected;

        protected readonly IMessageService MessageService;

        protected readonly ILoggerFacade Logger;

        protected HfmConnectionViewModelBase([NotNull] IBusyService busyService,
                                             [NotNull] IMessageService messageService,
                                             [NotNull] ILoggerFacade logger,
                                             [NotNull] ConnectionEditorViewModel parent)
        {
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(parent, nameof(parent)).IsNotNull();

            _busyService = busyService;
            MessageService = messageService;
            Logger = logger;
            Parent = parent;
            
            // Save is enabled only while there are no validation errors. Set POV defaults is
            // enabled only with a valid cluster and application while connected.
            SaveCommand = new AsyncRelayCommand(DoSaveAsync, CanSave);
            CancelCommand = new RelayCommand(DoCancel);
            SetPovDefaultsCommand = new AsyncRelayCommand(DoSetPovDefaultsAsync, CanSetPovDefaults);
            // No can-execute check is passed, so the connect command is always enabled.
            ConnectToWebServiceCommand = new AsyncRelayCommand(DoConnectToWebServiceAsync);

            // Validation runs now so that HasErrors and the commands start from the initial field
            // values.
            ValidateAllAsync();

            // force an update of the command manager computations
            // in case it was off.
            CommandManager.InvalidateRequerySuggested();
        }

        public SyncObservableCollection<EndpointViewModel> Endpoints { get; }
            = new SyncObservableCollection<EndpointViewModel>();

        public SyncObservableCollection<string> Clusters { get; }
            = new SyncObservableCollection<string>();

        /// <summary>
        /// Holds the exception from the last failed GetClusterNames call, and None after a
        /// successful one.
        /// </summary>
        public Option<Exception> LastGetClusterNamesException { get; private set; } = Option<Exception>.None();

        public SyncObservableCollection<string> Applications { get; }
            = new SyncObservableCollection<string>();

        public virtual string SaveButtonText { get; } = string.Empty;

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand SetPovDefaultsCommand { get; }

        public ICommand ConnectToWebServiceCommand { get; }

        public ConnectionEditorViewModel Parent { get; }

        private string _name = string.Empty;

        public string Name
        {
            get => _name;
            // Each change is validated, which feeds HasErrors and therefore CanSave.
            set => SetAndValidateValue(ref _name, value, nameof(Name));
        }

        /// <summary>
        /// The selected endpoint
        /// </summary>
        public EndpointViewModel SelectedEndpoint
        {
            get => _selectedEndpoint;
            // Changing the endpoint is neither validated nor passed to a hook.
            set => SetValue(ref _selectedEndpoint, value, nameof(SelectedEndpoint));
        }

        public bool IsDisconnected
        {
            get => _isDisconnected;
            set
            {
                // The hook runs only when SetValue reports a change, so setting the same value
                // again does nothing more.
                if (!SetValue(ref _isDisconnected, value, nameof(IsDisconnected)))
                {
                    return;
                }

                OnIsDisconnectedChanged();
            }
        }

        public string SelectedCluster
        {
            get => _selectedCluster;
            // OnClusterChanged is passed along with the value, and in the edit form it loads the
            // applications.
            set => SetAndValidateValue(ref _selectedCluster, value, OnClusterChanged, nameof(SelectedCluster));
        }

        public string SelectedApplication
        {
            get => _selectedApplication;
            // OnApplicationChanged is passed along with the value, and in the edit form it sets or
            // clears the POV defaults.
            set => SetAndValidateValue(ref _selectedApplication, value, OnApplicationChanged, nameof(SelectedApplication));
        }

        public HfmPovDefaults PovDefaults
        {
            get => _povDefaults;
            set => SetAndValidateValue(ref _povDefaults, value, nameof(PovDefaults));
        }

        public string Domain
        {
            get => _domain;
            set => SetValue(ref _domain, value, nameof(Domain));
        }

        protected virtual Task DoConnectToWebServiceAsync()
        {
            return CompletedTask;
        }

        private bool CanSetPovDefaults()
        {
            return IsValid(nameof(SelectedCluster)) &&
                   IsValid(nameof(SelectedApplication)) &&
                   !IsDisconnected;
        }

        protected virtual Task DoSetPovDefaultsAsync()
        {
            return CompletedTask;
        }

        private bool CanSave()
        {
            return !HasErrors;
        }

        protected virtual Task DoSaveAsync()
        {
            return CompletedTask;
        }

        private void DoCancel()
        {
            // Cancel only tells the parent to finish editing; no state is written back.
            Parent.FinishEditing();
        }

        protected void LoadEndpoints()
        {
            Endpoints.Clear();
            Endpoints.AddRange(GetEndpoints());
        }

        protected async Task ConnectToWebServiceInternalAsync(HFMConnectionBase connection)
        {
            // The command toggles: when the form is connected, it disconnects instead.
            if (!IsDisconnected)
            {
                DisconnectFromWebService(connection);
                return;
            }

            try
            {
                using (GetBusyStateToken(Resources.HFMConnectionEditorViewModelConnectToServerBussyMessage))
                {
                    // Close old connection if user changed endpoint.
                    if (!string.Equals(SelectedEndpoint?.Name, connection.EndpointName) &&
                        (connection.ConnectionState != HFMConnectionState.ConnectionClosed))
                    {
                        DisconnectFromWebService(connection);
                    }

                    // Name and endpoint from the form are written onto the given connection before
                    // it connects.
                    connection.Name = Name?.Trim();
                    connection.EndpointName = SelectedEndpoint?.Name;
                    connection.LoginInfo.IsCancelledLoggingProcess = false;

                    // This throws ArgumentException if the server connection did not open, and the
                    // catch below handles it.
                    await OpenConnectionToServerAsync(connection);

                    // Example: the server opens, but the user cancels the login for a cluster that
                    // needs credentials. AreCredentialsValid is then false, so the form stays
                    // disconnected and no clusters load.
                    if (IsConnectionOpened(connection))
                    {
                        IsDisconnected = false;
                        // IsDisconnected is cleared before clusters load, because LoadClusters
                        // returns early while disconnected.
                        await Task.Run(() => LoadClusters(connection));
                    }
                }

                // when focus is changed to the dialog because of password dialog,
                // computing of commands is switched off and has to turn on back.
                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception ex)
            {
                // The full exception is logged, but the user sees only its message.
                Logger.Error($"An exception during establishing connection to server : {ex}");
                MessageService.ShowError(ex.Message);
            }
        }

        private static async Task OpenConnectionToServerAsync(HFMConnectionBase connection)
        {
            // The blocking call runs on the thread pool; its result is read from ConnectionState.
            await Task.Run(() => connection.OpenConnectionToServer());

            if (connection.ConnectionState != HFMConnectionState.ConnectionOpen)
            {
                throw new ArgumentException(
                    $"{string.Format(Resources.HFMConnectionProviderServerConnectionEstablishingError, connection.Name)}");
            }

            // Clusters that need no credentials skip the login dialog.
            if (!connection.NeedCredentialsForCluster)
            {
                return;
            }

            connection.ShowLoginDialog();

            var loginInfo = connection.LoginInfo;
            // An invalid or cancelled login leaves the credentials unset, and IsConnectionOpened
            // then reports the connection as not opened.
            if (!loginInfo.AreCredentialsValid)
            {
                return;
            }

            var credentials = new Credentials(loginInfo.UserName, loginInfo.Password);
            connection.WebServiceAdaptor.SetCredentials(credentials);
        }

        private void DisconnectFromWebService(HFMConnectionBase connection)
        {
            // The state is marked closed and the cluster list is emptied, but no call is made on
            // the connection itself.
            connection.ConnectionState = HFMConnectionState.ConnectionClosed;
            Clusters.Clear();

            // When the value changes, this runs OnIsDisconnectedChanged.
            IsDisconnected = true;

            // when focus is changed to the dialog because of password dialog,
            // computing of commands is switched off and has to turn on back.
            CommandManager.InvalidateRequerySuggested();
        }

        private bool IsConnectionOpened(HFMConnectionBase connection)
        {
            // The connection counts as opened only in the ConnectionOpen state and, when
            // credentials are needed, with valid login info.
            return connection.ConnectionState == HFMConnectionState.ConnectionOpen &&
                   (!connection.NeedCredentialsForCluster || connection.LoginInfo.AreCredentialsValid);
        }

        protected virtual void OnIsDisconnectedChanged()
        {
        }

        protected IEnumerable<string> GetClusterNames([NotNull] HFMConnectionBase connection)
        {
            try
            {
                // Any exception is recorded instead of thrown, and the caller receives an empty
                // sequence.
                var result = connection.TryGetClusterNames();
                LastGetClusterNamesException = Option<Exception>.None();
                return result;
            }
            catch (Exception e)
            {
                LastGetClusterNamesException = e;
                return Enumerable.Empty<string>();
            }
        }

        protected abstract void LoadClusters([NotNull] HFMConnectionBase connection);

        protected virtual void OnClusterChanged()
        {
        }

        protected abstract void LoadApplications([NotNull] HFMConnectionBase connection);

        protected virtual void OnApplicationChanged()
        {
        }

        protected void LoadPovDefaults(HFMConnectionBase connection)
        {
            // A null connection clears the defaults instead of throwing.
            if (connection == null)
            {
                PovDefaults = null;
                return;
            }

            var povDefaults = new HfmPovDefaults();
            // For each connection default dimension, the label and path are read from the
            // Configuration keys named by that dimension.
            foreach (var dimension in HfmPov.AllConnectionDefaults)
            {
                povDefaults.SetLabel(dimension, connection.Configuration[dimension.Label]);
                povDefaults.SetPath(dimension, connection.Configuration[dimension.Path]);
            }

            PovDefaults = povDefaults;
        }

        protected void InvokeSetPovDefaultsDialog(HFMConnectionBase connection)
        {
            var setPovDefaultsDialog = CreateSetPovDefaultsDialog(connection);
            // Nothing happens when the dialog cannot load its information.
            if (!setPovDefaultsDialog.LoadInfo())
            {
                return;
            }

            // Only an explicit true result counts. False or null leaves the configuration and
            // PovDefaults unchanged.
            if (!(setPovDefaultsDialog.ShowDialog()?.Equals(true)).GetValueOrDefault())
            {
                return;
            }

            var povDefaults = new HfmPovDefaults();
            foreach (var dimension in HfmPov.AllConnectionDefaults)
            {
                povDefaults.SetLabel(dimension, setPovDefaultsDialog.SetPOVDefaultsViewModel.GetLabel(dimension));
                povDefaults.SetPath(dimension, setPovDefaultsDialog.SetPOVDefaultsViewModel.GetPath(dimension));

                // The chosen values are written into the connection's configuration as well as
                // into PovDefaults.
                connection.Configuration[dimension.Path] = povDefaults.GetPath(dimension);
                connection.Configuration[dimension.Label] = povDefaults.GetLabel(dimension);
            }

            PovDefaults = povDefaults;
        }

        /// <summary>
        /// Busy messages are keyed by Parent.BusyStateKey.
        /// </summary>
        protected IDisposable GetBusyStateToken(string busyMessage) =>
            _busyService.GetBusyStateToken(Parent.BusyStateKey, busyMessage);

        private IEnumerable<EndpointViewModel> GetEndpoints()
        {
            // With no serviceModel section, the result is an empty sequence. Only endpoints whose
            // contract is in Parent.Contracts are kept, and the query runs when AddRange
            // enumerates it.
            return GetSectionGroup()?
                   .Client
                   .Endpoints
                   .Cast<ChannelEndpointElement>()
                   .Where(e => Parent.Contracts.Contains(e.Contract))
                   .Select(e => new EndpointViewModel(e.Name, e.Address)) ?? Enumerable.Empty<EndpointViewModel>();
        }

        private static ServiceModelSectionGroup GetSectionGroup()
        {
            // The configuration file of the running executable is opened at machine level, without
            // user settings.
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            return ServiceModelSectionGroup.GetSectionGroup(configuration);
        }

        private SetPOVDefaultsDialog CreateSetPovDefaultsDialog(HFMConnectionBase connection)
        {
            var setPovDefaultsDialog = new SetPOVDefaultsDialog();
            setPovDefaultsDialog.Initialise();
            // The dialog is owned by the application's main window.
            setPovDefaultsDialog.Owner = Application.Current.MainWindow;

            // The dialog view model receives the connection whose configuration it reads and that
            // the caller updates.
            setPovDefaultsDialog.SetPOVDefaultsViewModel.HFMConnection = connection;
            return setPovDefaultsDialog;
        }
    }
}
