/*
 * Runs the edit form of the connection editor. The user's changes go to a working copy
 * (_newConnection) of the parent's selected connection (_oldConnection), and results are written
 * back to _oldConnection only when the user saves. The copy starts as a shallow copy made in the
 * constructor. It is replaced by a deep copy when the form becomes disconnected or when another
 * application is opened for POV defaults, and _isUsedShallowCopy tracks which of the two it is.
 * Choosing a cluster fills the application list, and choosing the application that was already
 * open restores its saved POV defaults. On save, configuration, metadata, mappings, state and
 * fingerprint are copied from the working copy into _oldConnection, which the parent then saves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Commands;
using Common.Extensions;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using FluentValidation;
using HFM.Data;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using JetBrains.Annotations;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Mapping;

namespace HFM.ConnectionEditorForm
{
    /// <summary>
    /// This is the view model for the connection window for the edit functionality.
    /// </summary>

    [UsedImplicitly]
    public sealed class EditHfmConnectionViewModel : HfmConnectionViewModelBase
    {
        /// <summary>
        /// Overrides the base class's empty default with the edit-specific resource text.
        /// </summary>
        public override string SaveButtonText { get; } = Resources.HFMConnectionEditorViewEditSaveButtonContent;

        /// <summary>
        /// This is the working copy that the form changes, and it is what connects, opens
        /// applications and gets POV defaults.
        /// </summary>
        private HFMConnectionBase _newConnection;

        /// <summary>
        /// This is the connection being edited. It receives the working copy's results in
        /// InjectConfigurationAndMetadata and is the object passed to Parent.SaveConnection.
        /// </summary>
        private HFMConnectionBase _oldConnection;

        /// <summary>
        /// This flag is true while _newConnection is still the shallow copy made at load, and false
        /// once a deep copy has replaced it. InjectConfigurationAndMetadata uses it to decide
        /// whether to hand over the web service client.
        /// </summary>
        private bool _isUsedShallowCopy;

        private readonly IMappingService _mappingService;

        private readonly IDataService _dataService;

        private readonly ICurrentDocumentService _currentDocumentService;

        public EditHfmConnectionViewModel(IBusyService busyService,
                                          IMessageService messageService, ILoggerFacade logger,
                                          IMappingService mappingService,
                                          IDataService dataService,
                                          ICurrentDocumentService currentDocumentService,
                                          ConnectionEditorViewModel parent)
            : base(busyService, messageService, logger, parent)
        {
            // These guard the dependencies added by this class; the base constructor checks the
            // other arguments.
            Ensure.That(mappingService, nameof(mappingService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _mappingService = mappingService;
            _dataService = dataService;
            _currentDocumentService = currentDocumentService;

            // Parent is already set by the base constructor. Loading continues after the
            // constructor returns, because the call is not awaited.
            LoadFormAsync(Parent.SelectedConnection);
        }

        protected override async Task DoConnectToWebServiceAsync()
        {
            // Name and endpoint changes made while connecting land on the working copy, not on
            // _oldConnection.
            await ConnectToWebServiceInternalAsync(_newConnection);
        }

        protected override async Task DoSetPovDefaultsAsync()
        {
            // A single busy token covers the reconnect, the fingerprint check and the dialog.
            using (GetBusyStateToken(Resources.DefaultBusyMessage))
            {
                // For any other endpoint, cluster or application, the working copy is made deep
                // before that application is opened on it.
                if (!IsOldApplicationSelected())
                {
                    await UpdateConnectionViaDeepCopyAsync();
                    // Setting ConnectionOpen rather than ApplicationOpen makes the next check
                    // true, so the application is reopened on the deep copy.
                    _newConnection.ConnectionState = HFMConnectionState.ConnectionOpen;
                }

                _newConnection.Name = Name?.Trim();

                // Example: when the same endpoint, cluster and an already open application are
                // kept, the state stays ApplicationOpen and no reconnect happens.
                if (_newConnection.ConnectionState != HFMConnectionState.ApplicationOpen)
                {
                    await TryReestablishConnectionAsync(isApplicationChanged: true);
                }

                if (_newConnection.ConnectionState == HFMConnectionState.ApplicationOpen)
                {
                    // The dialog is blocked only when the fingerprint check fails and
                    // CheckConnectionNotInUse also returns false for the current document.
                    if (!DoesConfigFingerPrintMatched(_newConnection) && !CheckConnectionNotInUse(_newConnection))
                    {
                        MessageService.ShowError(
                            $"{string.Format(Resources.ApplicationFingerprintMismatchError, SelectedApplication)}");
                        return;
                    }

                    // When the user confirms, the dialog writes the chosen labels and paths into
                    // _newConnection.Configuration and refreshes PovDefaults.
                    InvokeSetPovDefaultsDialog(_newConnection);
                }
            }
        }

        protected override async Task DoSaveAsync()
        {
            // The fingerprint is set and stored in the config before
            // InjectConfigurationAndMetadata copies Configuration and FingerPrint into
            // _oldConnection.
            _newConnection.SetFingerPrint();
            _newConnection.StoreFingerPrintInConfig();

            _newConnection.GenerateCustomDimensionMappings();
            // This reopens the application only when the copy is in the ConnectionOpen state, for
            // example after another application was selected.
            await ReloadMetadataIfNeededAsync();

            InjectConfigurationAndMetadata();

            // Column headers are refreshed only when the trimmed name differs from the stored one.
            if (_oldConnection.Name != Name?.Trim())
            {
                _oldConnection.Name = Name?.Trim();
                UpdateColumnHeaders();
            }

            // The stored connection instance, now carrying the copy's results, is what the parent
            // saves.
            Parent.SaveConnection(_oldConnection, false);
        }

        protected override void OnIsDisconnectedChanged()
        {
            // The handler only acts when the form becomes disconnected; reconnecting does nothing
            // here.
            if (!IsDisconnected)
            {
                return;
            }

            // A copy that is still shallow is replaced by a deep copy instead of being closed.
            // Only a copy that is already deep gets CloseConnection.
            if (_isUsedShallowCopy)
            {
                _newConnection = _newConnection.DeepCopy();
                _isUsedShallowCopy = false;
            }
            else
            {
                _newConnection.CloseConnection();
            }
        }

        protected override void LoadClusters(HFMConnectionBase connection)
        {
            // The list is cleared first, so a disconnected form ends up with an empty cluster
            // list.
            Clusters.Clear();

            if (IsDisconnected)
            {
                return;
            }

            // GetClusterNames catches errors, records them in LastGetClusterNamesException and
            // returns an empty list.
            Clusters.AddRange(GetClusterNames(connection));

            // This reselects the stored cluster if it is still listed, otherwise the selection
            // becomes null. The setter then runs OnClusterChanged, which loads the applications.
            SelectedCluster = Clusters.FirstOrDefault(c => c == _oldConnection.ClusterName);
        }

        protected override void OnClusterChanged()
        {
            _newConnection.ClusterName = SelectedCluster;
            // The application list is read through the working copy for the newly selected
            // cluster.
            LoadApplications(_newConnection);
        }

        protected override void LoadApplications(HFMConnectionBase connection)
        {
            Applications.Clear();

            // An invalid or empty cluster leaves the application list empty.
            if (!IsValid(nameof(SelectedCluster)))
            {
                return;
            }

            Applications.AddRange(connection.GetApplicationNames(SelectedCluster));

            // This reselects the stored application if it is listed, otherwise null. The setter
            // then runs OnApplicationChanged.
            SelectedApplication = Applications.FirstOrDefault(a => a == _oldConnection.ApplicationName);
        }

        protected override void OnApplicationChanged()
        {
            // Without a valid application, no POV defaults are shown.
            if (!IsValid(nameof(SelectedApplication)))
            {
                PovDefaults = null;
                return;
            }

            _newConnection.ApplicationName = SelectedApplication;

            // When the endpoint, cluster and open application all match, the saved defaults are
            // shown. Otherwise they stay unknown until the dialog runs, and ConnectionOpen marks
            // that the application must still be opened.
            if (IsOldApplicationSelected())
            {
                LoadPovDefaults(_oldConnection);
            }
            else
            {
                PovDefaults = null;
                _newConnection.ConnectionState = HFMConnectionState.ConnectionOpen;
            }
        }

        private async void LoadFormAsync([NotNull] HFMConnectionBase connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));

            // Endpoints are loaded first so that the SelectedEndpoint lookup below can find the
            // stored endpoint by name.
            LoadEndpoints();
            _oldConnection = connection;
            // The form starts from a shallow copy, which is made deep only when that is needed.
            _newConnection = connection.ShallowCopy();
            _isUsedShallowCopy = true;
            Name = connection.Name;

            SelectedEndpoint = Endpoints.FirstOrDefault(e => e.Name == connection.EndpointName);
            // This runs after _newConnection exists because the change handler uses it. Example: a
            // stored connection in the ConnectionOpen state turns this from false to true, so
            // OnIsDisconnectedChanged replaces the shallow copy with a deep copy right away.
            IsDisconnected = connection.ConnectionState != HFMConnectionState.ApplicationOpen;
            Domain = connection.Domain;

            using (GetBusyStateToken(Resources.DefaultBusyMessage))
            {
                // Clusters are loaded on the thread pool. When the form is disconnected,
                // LoadClusters only clears the list.
                await Task.Run(() => LoadClusters(_newConnection));
            }

            // Validation runs again now that the fields hold the stored values.
            ValidateAllAsync();
        }

        /// <summary>
        /// Application configuration could be changed by HFM client app or HFM admin console,
        /// however new configuration is not applied to opened application. In this case, to
        /// generate valid dimension mappings, metadata is reloaded from a server.
        /// </summary>
        private async Task ReloadMetadataIfNeededAsync()
        {
            // A connection in the ApplicationOpen state keeps its current metadata; only
            // ConnectionOpen triggers a reopen.
            if (_newConnection.ConnectionState != HFMConnectionState.ConnectionOpen)
            {
                return;
            }

            using (GetBusyStateToken(Resources.LoadingDimensionsBusyMessage))
            {
                await _newConnection.OpenApplicationAsync(applicationChanged: true);
            }
        }

        private void InjectConfigurationAndMetadata()
        {
            // The contents are replaced rather than the collection object itself.
            _oldConnection.Configuration.Clear();
            _oldConnection.Configuration.AddRange(_newConnection.Configuration);

            if (!_isUsedShallowCopy)
            {
                // recreate underlying soap clients only if connection has been changed.
                _oldConnection.DisposeWebServiceClient();
                // The old client is disposed before _oldConnection takes over the working copy's
                // adaptor.
                _oldConnection.WebServiceAdaptor = _newConnection.WebServiceAdaptor;
            }

            _oldConnection.InjectMetadata(_newConnection);
            _oldConnection.ClearAnyExistingDimensionTrees();

            _oldConnection.CustomDimensionMappings.Clear();
            _oldConnection.CustomDimensionMappings.AddRange(_newConnection.CustomDimensionMappings);

            // State, status and fingerprint are copied last, after the configuration, metadata and
            // mappings.
            _oldConnection.ConnectionState = _newConnection.ConnectionState;
            _oldConnection.Status = _newConnection.Status;
            _oldConnection.FingerPrint = _newConnection.FingerPrint;
        }

        private void UpdateColumnHeaders()
        {
            _mappingService.UpdateColumnHeaders(Parent.Document);
        }

        private bool IsOldApplicationSelected()
        {
            // All four conditions must hold. A matching endpoint, cluster and application on a
            // connection that was not in the ApplicationOpen state still counts as a different
            // application.
            return _oldConnection.EndpointName == SelectedEndpoint?.Name &&
                   _oldConnection.ClusterName == SelectedCluster &&
                   _oldConnection.ApplicationName == SelectedApplication &&
                   _oldConnection.ConnectionState == HFMConnectionState.ApplicationOpen;
        }

        private async Task TryReestablishConnectionAsync(bool isApplicationChanged)
        {
            // This clears any earlier cancel, so the login process can run again.
            _newConnection.LoginInfo.IsCancelledLoggingProcess = false;
            await Task.Run(() => _newConnection.OpenConnectionToServer());

            // The cached password is tried first. If there is none, or opening fails, the password
            // is cleared and OpenApplicationAsync is called again.
            if (!await TryOpenApplicationWithCachedPasswordAsync(isApplicationChanged))
            {
                ResetCachedPassword();
                await _newConnection.OpenApplicationAsync(isApplicationChanged);
            }

            // The domain shown on the form is refreshed from the reconnected copy.
            Domain = _newConnection.Domain;
        }

        private async Task<bool> TryOpenApplicationWithCachedPasswordAsync(bool isApplicationChanged)
        {
            // An empty or whitespace password returns false without trying to open.
            var result = !string.IsNullOrWhiteSpace(_newConnection.LoginInfo.Password);
            if (result)
            {
                result = await _newConnection.OpenApplicationAsync(isApplicationChanged);
            }

            return result;
        }

        private void ResetCachedPassword()
        {
            _newConnection.LoginInfo.Password = string.Empty;
        }

        private async Task UpdateConnectionViaDeepCopyAsync()
        {
            // If the copy is already deep, it is kept, so a deep copy is made at most once.
            if (!_isUsedShallowCopy)
            {
                return;
            }

            // The deep copy is made on the thread pool.
            _newConnection = await Task.Run(() => _newConnection.DeepCopy());

            _isUsedShallowCopy = false;
        }

        /// <summary>
        /// The connection is checked against its own stored FingerPrint.
        /// </summary>
        private static bool DoesConfigFingerPrintMatched(HFMConnectionBase connection) =>
            connection.DoesConfigFingerPrintMatched(connection.FingerPrint);

        private bool CheckConnectionNotInUse(IGenericDataConnection connection)
        {
            // The check is made against the document that is currently open.
            return _dataService.CheckConnectionNotInUse(_currentDocumentService.CurrentDocument, connection);
        }

        protected override IValidator GetValidator()
        {
            return new HfmConnectionViewModelValidator(false);
        }
    }
}
