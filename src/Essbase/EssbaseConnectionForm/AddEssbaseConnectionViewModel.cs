/*
 * Runs the form that creates a new Essbase connection. The constructor asks the factory for an
 * empty connection, and the selection overrides fill it in as the user picks a server, then an
 * application, then a database. Each list below the server is filled only when the level above
 * validates, and its first entry is preselected. Saving first loads the connection's metadata from
 * the server, then copies the form values and POV defaults into its configuration and hands it to
 * the parent.
 */
namespace Essbase.EssbaseConnectionForm
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using log4net;
    using DataAdaptors.Common.BaseClasses;
    using DataAdaptors.Common.Contracts;
    using global::Services.Application.Contracts;
    using global::Services.Application.Contracts.MessageService;
    using EnsureThat;
    using static Essbase.Enums;
    using Common.Extensions;
    using FluentValidation;

    public class AddEssbaseConnectionViewModel : EssbaseConnectionViewModelBase
    {
        private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;
        /// <summary>
        /// The connection being built. Initialize creates it once, the selection overrides change
        /// it, and DoSaveAsync passes it to the parent.
        /// </summary>
        private EssbaseDataConnection _newConnection;

        public AddEssbaseConnectionViewModel(
            EssbaseConnectionEditorViewModel parent,
            IMessageService messageService,
            IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
            IBusyService busyService)
            : base(parent, messageService, busyService)
        {
            Ensure.That(essbaseDataConnectionFactory, "essbaseDataConnectionFactory").IsNotNull();

            _essbaseDataConnectionFactory = essbaseDataConnectionFactory;

            // Must run after the factory field is set, because Initialize uses that factory to
            // create the connection.
            Initialize();
        }

        public override string SaveButtonText { get; } = Properties.Resources.EssbaseConnectionFormAddButtonText;

        private void Initialize()
        {
            _newConnection = _essbaseDataConnectionFactory.Create();

            // A new form starts disconnected, and validation runs at once on the still-empty form.
            IsDisconnected = true;
            ValidateAllAsync();
        }

        protected override void LoadServers(EssbaseDataConnection connection)
        {
            Servers.Clear();
            Servers.AddRange(connection.GetServers());

            // Keeps the current server if the reloaded list still has it; otherwise picks the
            // first one, or null when no servers came back.
            if (!Servers.Contains(SelectedServer))
            {
                SelectedServer = Servers.FirstOrDefault();
            }

            ValidateAsync("SelectedServer");
            // True only when at least one server was returned.
            IsMaxLSupported = Servers.IsNotEmpty();
        }

        protected override void LoadApplications(EssbaseDataConnection connection)
        {
            Applications.Clear();

            // With no valid server the list stays empty, so SelectedApplication below becomes null
            // and is validated as such.
            if (IsValid("SelectedServer"))
            {
                Applications.AddRange(connection.GetApplications());
            }

            SelectedApplication = Applications.FirstOrDefault();

            ValidateAsync("SelectedApplication");
        }

        protected override void LoadDatabases(EssbaseDataConnection connection)
        {
            Databases.Clear();

            if (IsValid("SelectedApplication"))
            {
                Databases.AddRange(connection.GetDatabases(SelectedApplication));
            }

            SelectedDatabase = Databases.FirstOrDefault();

            ValidateAsync("SelectedDatabase");
        }

        protected override void OnSelectedServerChanged()
        {
            // The chosen server is written into the connection before applications are read from
            // it.
            _newConnection.Server = SelectedServer;

            LoadApplications(_newConnection);
        }

        protected override void OnSelectedApplicationChanged()
        {
            LoadDatabases(_newConnection);
        }

        protected override void OnSelectedDatabaseChanged()
        {
            // Any database change, valid or not, resets the connection state to closed.
            _newConnection.ConnectionState = EssbaseConnectionState.ConnectionClosed;

            if (IsValid("SelectedDatabase"))
            {
                // A valid database gets new POV defaults and takes its cube name from
                // SelectedCube; an invalid one drops the POV defaults.
                PovDefaults = new Essbase_POVDefaults();
                _newConnection.CubeName = SelectedCube;
            }
            else
            {
                PovDefaults = null;
            }
        }

        protected override async Task DoConnectToWebServiceAsync()
        {
           await ConnectToWebServiceInternalAsync(() => _newConnection);
        }

        protected override async Task DoSetPovDefaultsAsync()
        {
            await SetPovDefaultsAsync(_newConnection);
        }

        protected override async Task DoSaveAsync()
        {
            // The busy indicator stays up for the whole save, and the using block releases it even
            // on the early return.
            using (var busyStateToken = GetBusyStateToken(Properties.Resources.EssbaseConnectionEditorViewModelDownloadingMembersMessage))
            {
                // If metadata loading fails, nothing is written to the connection and nothing
                // reaches the parent.
                if (!await TryLoadAddedConnectionMetadata(_newConnection, busyStateToken.State))
                {
                    ShowMetadataLoadingFailedMessage();
                    return;
                }

                // Form values are copied only after metadata has loaded, and before the connection
                // goes to SaveConnection.
                SavePropertiesToConnection();

                SaveUrlToSettings(Url);

                Parent.SaveConnection(_newConnection, true);
            }
        }

        private void SavePropertiesToConnection()
        {
            _newConnection.ConnectionType = EssbaseConnectionProvider.ConnectionType;
            _newConnection.Name = Name?.Trim();
            _newConnection.DoesAllowDuplicateMemberNames = DoesAllowDuplicateMembers;

            SetPovDefaults();

            // The fingerprint is stored last, after the POV keys have been written to
            // Configuration.
            _newConnection.StoreFingerPrintInConfig();
        }

        private void SetPovDefaults()
        {
            // Both the unique-name key and the name key are written for every mapping type, even
            // when no default is set.
            foreach (var mappingType in EssbaseDataAdaptor.MappingTypes)
            {
                // A null PovDefaults or a null result becomes an empty string, so the key is
                // overwritten with empty.
                var uniqueNameToStore = PovDefaults?.GetDimensionUniqueNameToStore(mappingType) ?? string.Empty;
                _newConnection.Configuration[EssbasePov.GetUniqName(mappingType)] = uniqueNameToStore;

                var nameToStore = GetPovNameToStore(mappingType, uniqueNameToStore);
                _newConnection.Configuration[EssbasePov.GetName(mappingType)] = nameToStore;
            }
        }

        private string GetPovNameToStore(global::Data.MappingIdentifierType mappingType, string uniqueNameToStore)
        {
            // The display name is looked up only when a unique name was stored. A blank or
            // whitespace unique name gives an empty name as well.
            return !string.IsNullOrWhiteSpace(uniqueNameToStore) && PovDefaults != null
                ? PovDefaults.GetDimensionName(mappingType)
                : string.Empty;
        }

        /// <summary>
        /// Returns false when the metadata status is Fail or an exception is thrown. Status is set
        /// to Unvalidated on Fail and to Pass on success, and exceptions are logged, not rethrown.
        /// </summary>
        private async Task<bool> TryLoadAddedConnectionMetadata(EssbaseDataConnection connection, BusyState busyState)
        {
            try
            {
                await Task.Run(() =>
                {
                    // Runs off the UI thread; the server is pinged first, and
                    // the result is read from the status afterwards.
                    connection.OpenConnectionToServer(Essbase.Data.MetadataLoadingType.ReloadFingerPrintMatched, shouldPing: true, busyState: busyState);
                });

                if (connection.ConnectionMetadataStatus == EssbaseConnectionStatus.Fail)
                {
                    connection.Status = Common.Enums.DataAdaptorStatus.Unvalidated;
                    return false;
                }
                connection.Status = Common.Enums.DataAdaptorStatus.Pass;

                return true;
            }
            catch (Exception exc)
            {
                Log.ErrorFormat($"Exception thrown while connecting to server on adding connection: {exc}");
                return false;
            }
        }

        protected override IValidator GetValidator()
        {
            return new EssbaseConnectionViewModelValidator(isInAddMode: true);
        }
    }
}
