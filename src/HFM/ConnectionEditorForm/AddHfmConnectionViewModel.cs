/*
 * Drives the form for adding a new HFM connection, and all of its work goes into one connection
 * object that the parent creates when the form loads. The form starts disconnected with the first
 * endpoint selected. Picking a cluster writes it onto the connection and reloads the application
 * list, and picking an application writes it on and clears any POV defaults already chosen.
 * Setting POV defaults needs the application to open first, and the dialog appears only when that
 * open succeeds. Saving copies the name, a pass status and every POV default label and path into
 * the connection's configuration, then hands the connection to the parent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Enums;
using Common.Extensions;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.GenericDataConnection;
using FluentValidation;
using HFM.Data;
using HFM.DataConnections;
using static HFM.Helpers.Enums;
using HFM.Properties;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace HFM.ConnectionEditorForm
{
    public sealed class AddHfmConnectionViewModel : HfmConnectionViewModelBase
    {
        #region Constructor

        public AddHfmConnectionViewModel(IBusyService busyService,
                                         IMessageService messageService,
                                         ILoggerFacade logger,
                                         ConnectionEditorViewModel parent) : base(busyService, messageService, logger, parent)
        {
            LoadForm();
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Set once in LoadForm, which the constructor calls, so every override below can rely on
        /// it being non-null; all selections and saves change this same instance.
        /// </summary>
        private HFMConnectionBase _newConnection;

        #endregion

        #region ViewModelBase Implementation

        public override string SaveButtonText { get; } = Resources.HFMConnectionEditorViewAddAddButtonContent;

        #endregion

        #region HFMConnectionViewModelBase Implementation

        protected override void LoadClusters(HFMConnectionBase connection)
        {
            // Clearing comes before the disconnected check, so a disconnected form shows an empty
            // cluster list rather than stale names.
            Clusters.Clear();

            if (IsDisconnected) return;

            Clusters.AddRange(GetClusterNames(connection));
            // Preselects the first cluster, or null when the list is empty.
            SelectedCluster = Clusters.FirstOrDefault();
        }

        protected override void LoadApplications(HFMConnectionBase connection)
        {
            Applications.Clear();

            // An invalid or missing cluster leaves the application list empty and skips the
            // service call.
            if (IsValid(nameof(SelectedCluster)) == false) return;

            Applications.AddRange(connection.GetApplicationNames(SelectedCluster));
            SelectedApplication = Applications.FirstOrDefault();
        }

        protected override void OnClusterChanged()
        {
            // The cluster name is stored on the connection before the applications for it are
            // loaded.
            _newConnection.ClusterName = SelectedCluster;
            LoadApplications(_newConnection);
        }

        protected override void OnApplicationChanged()
        {
            // An invalid selection leaves the connection's previous ApplicationName in place.
            if (IsValid(nameof(SelectedApplication)))
            {
                _newConnection.ApplicationName = SelectedApplication;
            }

            // POV defaults belong to one application, so a new selection discards them and they
            // must be set again.
            PovDefaults = null;

            // Asks WPF to re-evaluate CanExecute on commands, since their state can depend on the
            // new application and the cleared defaults.
            CommandManager.InvalidateRequerySuggested();
        }

        protected override async Task DoConnectToWebServiceAsync()
        {
            await ConnectToWebServiceInternalAsync(_newConnection);
        }

        protected override async Task DoSetPovDefaultsAsync()
        {
            _newConnection.Name = Name?.Trim();
            // Name and domain are set before the open attempt; the domain is always sent as an
            // empty string.
            _newConnection.Domain = String.Empty;

            if (await TryOpenApplicationAsync())
            {
                InvokeSetPovDefaultsDialog(_newConnection);
            }
            else
            {
                PovDefaults = null;
                // A failed open with a blank user name shows no error.
                if (String.IsNullOrWhiteSpace(_newConnection.LoginInfo.UserName) == false)
                {
                    MessageService.ShowError(Resources.HfmUnableOpenApplication);
                }
            }
        }

        protected override Task DoSaveAsync()
        {
            // DoSaveAsync runs synchronously and returns an already completed task.
            SavePropertiesToConnection();

            Parent.SaveConnection(_newConnection, true);

            return Task.FromResult(true);
        }

        #endregion

        #region Private Methods

        private void LoadForm()
        {
            LoadEndpoints();

            // Endpoints must be loaded before the first one can be selected.
            SelectedEndpoint = Endpoints.FirstOrDefault();

            _newConnection = Parent.CreateNewConnection();

            // Starting disconnected makes LoadClusters return an empty list until a connection is
            // made.
            IsDisconnected = true;

            // Validation is started without being awaited, so LoadForm returns before it finishes.
            ValidateAllAsync();
        }

        private async Task<bool> TryOpenApplicationAsync()
        {
            // An application that is already open is reused without another service call.
            if (_newConnection.ConnectionState == HFMConnectionState.ApplicationOpen) return true;

            if (_newConnection.NeedCredentialsForCluster == false)
            {
                // The cached password is cleared only when the cluster needs no credentials.
                _newConnection.ClearCachedPassword();
            }
            var busyMessage = _newConnection.NeedCredentialsForCluster ? Resources.LoadingDimensionsBusyMessage : Resources.DefaultBusyMessage;
            // The busy token is disposed when the open finishes or throws, which ends the busy
            // state in both cases.
            using (GetBusyStateToken(busyMessage))
            {
                return await _newConnection.OpenApplicationAsync(false);
            }
        }

        private void SavePropertiesToConnection()
        {
            _newConnection.Name = Name?.Trim();
            _newConnection.Status = DataAdaptorStatus.Pass;
            foreach (var povDefault in HfmPov.AllConnectionDefaults)
            {
                // Each POV default is stored under two configuration keys: one for its label and
                // one for its path.
                _newConnection.Configuration[povDefault.Label] = PovDefaults.GetLabel(povDefault);
                _newConnection.Configuration[povDefault.Path] = PovDefaults.GetPath(povDefault);
            }
            // The fingerprint is stored after the configuration entries are written.
            _newConnection.StoreFingerPrintInConfig();
        }

        protected override IValidator GetValidator()
        {
            return new HfmConnectionViewModelValidator(true);
        }

        #endregion
    }
}
