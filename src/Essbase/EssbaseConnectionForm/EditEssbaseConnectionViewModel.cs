/*
 * Runs the form that edits an existing Essbase connection. The parent's selected connection is
 * kept as the original, and edits go to a working copy that starts as a ShallowCopy and becomes a
 * DeepCopy the first time the form disconnects. Each selection level tries to reselect the
 * original server, application and database. Choosing a different database walks a decision chain:
 * reuse the old POV defaults, clear them when no data uses the connection, or compare fingerprints
 * and, on a mismatch, offer a dimension remap that saves at once. Saving reloads metadata into the
 * copy, injects it into the original, and passes the original back to the parent.
 */
namespace Essbase.EssbaseConnectionForm
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using global::Services.DimensionMappingService;
    using log4net;
    using DataAdaptors.Common.BaseClasses;
    using DataAdaptors.Common.Contracts;
    using global::Services.Contracts.Data;
    using global::Services.Contracts.Mapping;
    using global::Services.Interfaces;
    using global::Services.Application.Contracts;
    using global::Services.Application.Contracts.MessageService;
    using EnsureThat;
    using static Essbase.Enums;
    using Essbase.Remapping;
    using Common.Enums;
    using Common.Extensions;
    using FluentValidation;

    public class EditEssbaseConnectionViewModel : EssbaseConnectionViewModelBase
    {
        private readonly Func<EssbaseRemappingParameters, IEssbaseRemapper> _essbaseRemapperFactory;
        private readonly IDimensionMappingService _dimensionMappingService;
        private readonly IDataService _dataService;
        private readonly IMappingService _mappingService;

        /// <summary>
        /// The connection being edited, taken from parent.SelectedConnection. DoSaveAsync writes
        /// into it and saves this same instance.
        /// </summary>
        private EssbaseDataConnection _oldConnection;
        /// <summary>
        /// The working copy. Server, cube and state changes are applied to it until save.
        /// </summary>
        private EssbaseDataConnection _newConnection;

        /// <summary>
        /// True while _newConnection is still the ShallowCopy made at load; cleared when a DeepCopy
        /// replaces it.
        /// </summary>
        private bool _isUsedShallowCopy;

        public EditEssbaseConnectionViewModel(
            EssbaseConnectionEditorViewModel parent,
            IMessageService messageService,
            IBusyService busyService,
            Func<EssbaseRemappingParameters, IEssbaseRemapper> essbaseRemapperFactory,
            IDimensionMappingService dimensionMappingService,
            IDataService dataService,
            IMappingService mappingService)
            : base(parent, messageService, busyService)
        {
            Ensure.That(essbaseRemapperFactory, "essbaseRemapperFactory").IsNotNull();
            Ensure.That(dimensionMappingService, "dimensionMappingService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(mappingService, "mappingService").IsNotNull();

            this._essbaseRemapperFactory = essbaseRemapperFactory;
            this._dimensionMappingService = dimensionMappingService;
            this._dataService = dataService;
            this._mappingService = mappingService;

            // LoadFormAsync is async void, so the constructor can return while servers are still
            // loading.
            LoadFormAsync(parent.SelectedConnection);
        }

        public override string SaveButtonText { get; } = Properties.Resources.EssbaseConnectionEditorFormSaveButtonContent;

        private async void LoadFormAsync(EssbaseDataConnection connection)
        {
            using (GetBusyStateToken(Properties.Resources.BusyIndicatorDefaultText))
            {
                _oldConnection = connection;
                _newConnection = connection.ShallowCopy();
                _isUsedShallowCopy = true;

                Name = connection.Name;
                Url = connection.URL;
                DoesAllowDuplicateMembers = connection.DoesAllowDuplicateMemberNames;
                // The form counts as connected when the connection is open or its only status
                // problem is a fingerprint mismatch.
                IsDisconnected = !IsConnected(connection);

                // Servers are fetched off the UI thread while the busy indicator is shown.
                await Task.Run(() => LoadServers(connection));

                ValidateAllAsync();
            }
        }

        protected override void LoadServers(EssbaseDataConnection connection)
        {
            Servers.Clear();

            // A disconnected form leaves the server list empty and skips selection and validation.
            if (IsDisconnected)
            {
                return;
            }

            Servers.AddRange(connection.GetServers());

            // Reselects the original server when it is still offered; otherwise takes the first
            // server, or null for an empty list.
            SelectedServer = Servers.Contains(_oldConnection.Server)
                ? _oldConnection.Server
                : Servers.FirstOrDefault();

            ValidateAsync("SelectedServer");
            IsMaxLSupported = Servers.IsNotEmpty();
        }

        protected override void LoadApplications(EssbaseDataConnection connection)
        {
            Applications.Clear();

            if (IsValid("SelectedServer"))
            {
                Applications.AddRange(connection.GetApplications());
            }

            // Only the application from the original cube name is reselected. If it is missing,
            // the selection becomes null rather than the first entry.
            var oldApplication = Essbase.Data.CubeInfo.Parse(_oldConnection.CubeName).Application;

            SelectedApplication = Applications
                .FirstOrDefault(a => a == oldApplication);

            ValidateAsync("SelectedApplication");
        }

        protected override void LoadDatabases(EssbaseDataConnection connection)
        {
            Databases.Clear();

            if (IsValid("SelectedApplication"))
            {
                Databases.AddRange(connection.GetDatabases(SelectedApplication));
            }

            var oldDatabase = Essbase.Data.CubeInfo.Parse(_oldConnection.CubeName).Database;

            SelectedDatabase = Databases
                .FirstOrDefault(a => a == oldDatabase);

            ValidateAsync("SelectedDatabase");
        }

        protected override void OnIsDisconnectedChanged()
        {
            // Only the switch to disconnected does anything. The first time, the ShallowCopy is
            // replaced by a DeepCopy of the original; on later switches the existing copy is
            // closed through SetConnectionNullAndClosed.
            if (IsDisconnected)
            {
                if (_isUsedShallowCopy)
                {
                    _newConnection = _oldConnection.DeepCopy();
                    _isUsedShallowCopy = false;
                }
                else
                {
                    _newConnection.SetConnectionNullAndClosed();
                }
            }
        }

        protected override void OnSelectedServerChanged()
        {
            _newConnection.Server = SelectedServer;

            LoadApplications(_newConnection);
        }

        protected override void OnSelectedApplicationChanged()
        {
            LoadDatabases(_newConnection);
        }

        protected override async void OnSelectedDatabaseChanged()
        {
            // POV defaults are cleared first, so each path below either reloads them, resets them
            // or leaves them null.
            PovDefaults = null;

            if (!IsValid("SelectedDatabase"))
            {
                return;
            }

            _newConnection.CubeName = SelectedCube;
            _newConnection.ConnectionState = EssbaseConnectionState.ConnectionClosed;

            // When the URL, server and cube match the original and the original is not closed, the
            // old POV defaults are reused.
            if (IsOldCubeSelected())
            {
                LoadPovDefaults(_oldConnection);
                return;
            }

            // If no data in the document uses the original connection, nothing needs remapping, so
            // the POV mappings are simply blanked.
            if (IsUnusedConnection(_oldConnection))
            {
                ClearPovDefaultsMappings();
                return;
            }

            var isFingerPrintSame = await CheckFingerPrintMatchedAsync();
            // isFingerPrintSame has three values: true means the dimensions match, false means a
            // mismatch, and null means loading failed.
            if (isFingerPrintSame == true)
            {
                LoadPovDefaults(_oldConnection);
                return;
            }

            // The database selection is dropped on a load error, or when the user declines or
            // cancels the remap. For example, a fingerprint of false followed by a No answer
            // leaves SelectedDatabase null.
            if (isFingerPrintSame == null || !(await RemapDimensionsAsync()))
            {
                SelectedDatabase = null;
            }
        }

        protected override async Task DoConnectToWebServiceAsync()
        {
            await ConnectToWebServiceInternalAsync(() => _newConnection);

            // The original application and database are restored only if the form is still
            // connected and the working copy has the cube named in the original's CubeName.
            // Otherwise both are cleared.
            if (IsDisconnected || !_newConnection.HasCube(_oldConnection.CubeName))
            {
                SelectedApplication = null;
                SelectedDatabase = null;
            }
            else
            {
                var oldCubeInfo = Essbase.Data.CubeInfo.Parse(_oldConnection.CubeName);

                SelectedApplication = oldCubeInfo.Application;
                SelectedDatabase = oldCubeInfo.Database;
            }
        }

        protected override async Task DoSetPovDefaultsAsync()
        {
            await SetPovDefaultsAsync(_newConnection);
        }

        protected override async Task DoSaveAsync()
        {
            using (var busyStateToken = GetBusyStateToken(
                Properties.Resources.EssbaseConnectionEditorViewModelDownloadingMembersMessage))
            {
                // No extra message is needed on failure, because TryLoadEditedConnectionMetadata
                // has already called TryShowLastOpenConnectionError.
                var isSaved = await TryLoadEditedConnectionMetadata(_newConnection, busyStateToken.State);
                if (!isSaved)
                {
                    return;
                }

                // Configuration and metadata move from the working copy into the original. The
                // parent then saves the same object it handed over, with false as the flag where
                // the add form passes true.
                _oldConnection.InjectConfigurationAndMetadata(_newConnection);
                _oldConnection.ConnectionState = EssbaseConnectionState.ConnectionOpen;

                // Dimension types are rebuilt only when POV defaults exist, because
                // UpdateDimensionMappingTypes uses them without a null check.
                if (PovDefaults != null)
                {
                    UpdateDimensionMappingTypes(_oldConnection);
                }

                // Names are compared after trimming, and column headers are refreshed only on a
                // real rename. For example, "Sales " typed over "Sales" trims to the same name and
                // triggers no update.
                if (_oldConnection.Name != Name?.Trim())
                {
                    _oldConnection.Name = Name?.Trim();

                    UpdateColumnHeaders();
                }

                _oldConnection.DoesAllowDuplicateMemberNames = DoesAllowDuplicateMembers;

                SaveUrlToSettings(Url);

                Parent.SaveConnection(_oldConnection, false);
            }
        }

        private bool IsConnected(EssbaseDataConnection connection)
        {
            return connection.ConnectionState == EssbaseConnectionState.ConnectionOpen ||
                   connection.ConnectionMetadataStatus == EssbaseConnectionStatus.FingerPrintMismatchOnly;
        }

        private async Task<bool> RemapDimensionsAsync()
        {
            // Any answer other than Yes cancels the remap and returns false.
            var result = MessageService.ShowQuestion(
                Properties.Resources.EssbaseConnectionEditorViewModelEdittingConnectionFingerPrintMismatchMessage, false);
            if (result != MessageBoxResult.Yes)
            {
                return false;
            }

            var mappingRows = ShowDimensionMappingDialog();
            if (mappingRows == null)
            {
                return false;
            }

            using (GetBusyStateToken(Properties.Resources.BusyIndicatorRemappingDimensionsText))
            {
                // A new remapper is built for each call from the original connection, the working
                // copy, the chosen rows and the parent document.
                var remapper = _essbaseRemapperFactory(new EssbaseRemappingParameters(
                    _oldConnection, _newConnection, mappingRows, Parent.Document));

                // Anchors are remapped first. Then the working copy is marked open and passing
                // with its new fingerprint, and finally the POV defaults are remapped.
                UpdateAllDataObjects(remapper);
                UpdateConnectionProperties();
                remapper.RemapPovDefaults();
            }

            // Accepting the remap commits the edit immediately. True is returned once DoSaveAsync
            // has run, whatever its outcome.
            await DoSaveAsync();
            return true;
        }

        private IEnumerable<DimensionInfoRowViewModel> ShowDimensionMappingDialog()
        {
            var dimensionsInfo = GetDimensionInfo();
            if (!dimensionsInfo.Any())
            {
                // An empty dimension cache stops the remap: the problem is logged and shown to the
                // user, and the working copy is closed.
                Log.Error("Essbase connection '" + _newConnection.Name + "'- Dimension Mapping Rows Count is 0.");
                MessageService.ShowError(Properties.Resources.EssbaseConnectionEditorViewModelConnectionDimensionCacheEmptyMessage);
                _newConnection.SetConnectionNullAndClosed();

                return null;
            }

            var message = string.Format(
                Properties.Resources.DimensionMappingViewModelInfoText, _newConnection.Name);

            return _dimensionMappingService.ShowDialog(
                dimensionsInfo,
                Properties.Resources.DimensionMappingDialogTitle,
                message,
                false);
        }

        private ObservableCollection<DimensionInfoRowViewModel> GetDimensionInfo()
        {
            // Every row gets the same full lists: the previously saved dimensions and the new
            // cube's unique names.
            IReadOnlyList<string> oldDimensions = _oldConnection.GetPreviouslySavedDimensions();
            var dimensionNamesAndUniqueNames = GetDimensionNamesAndUniqueNames(_newConnection);
            var newDimensions = dimensionNamesAndUniqueNames.Select(pair => pair.dimensionUniqueName).ToList();

            return new ObservableCollection<DimensionInfoRowViewModel>(
                dimensionNamesAndUniqueNames.Select(pair => new DimensionInfoRowViewModel
                {
                    DimensionName = pair.dimensionName,
                    DimensionUniqueName = pair.dimensionUniqueName,
                    OldDimensions = oldDimensions,
                    NewDimensions = newDimensions
                }));
        }

        private static IReadOnlyCollection<(string dimensionName, string dimensionUniqueName)> GetDimensionNamesAndUniqueNames(
            EssbaseDataConnection connection)
        {
            // Turns each cached dimension into its name and unique name, in cache order.
            return connection.DimensionsCache
                .Select(item => (item.CustomDimension.Dimension.Name, item.CustomDimension.Dimension.UniqueName))
                .ToReadOnly();
        }

        private void UpdateAllDataObjects(IEssbaseRemapper remapper)
        {
            // Anchors are remapped only for data objects in the parent document that use this
            // connection's UniqueId.
            var dataObjectIds = _dataService.GetDataObjectIdsUsingThisConnection(Parent.Document, _newConnection.UniqueId);
            var anchors = Parent.Document.TagAnchors.GetAnchors(dataObjectIds);
            remapper.RemapAnchors(anchors);
        }

        private void UpdateConnectionProperties()
        {
            _newConnection.StoreFingerPrintInConfig();
            _newConnection.ConnectionState = EssbaseConnectionState.ConnectionOpen;
            _newConnection.Status = DataAdaptorStatus.Pass;
        }

        private async Task<bool> TryLoadEditedConnectionMetadata(EssbaseDataConnection connection, BusyState busyState)
        {
            await Task.Run(() =>
            {
                // Uses Reload, where the add form uses ReloadFingerPrintMatched.
                connection.OpenConnectionToServer(Essbase.Data.MetadataLoadingType.Reload, shouldPing: true, busyState: busyState);
            });

            // A fingerprint mismatch is accepted when no data in the document uses the connection,
            // by forcing Status to Pass.
            if (connection.ConnectionMetadataStatus == EssbaseConnectionStatus.FingerPrintMismatchOnly && IsUnusedConnection(connection))
            {
                connection.Status = DataAdaptorStatus.Pass;
            }

            var isSaved = connection.Status == DataAdaptorStatus.Pass;
            if (isSaved)
            {
                connection.StoreFingerPrintInConfig();
            }

            connection.TryShowLastOpenConnectionError();
            return isSaved;
        }

        private void UpdateDimensionMappingTypes(EssbaseDataConnection connection)
        {
            // Every dimension type is cleared first, so a dimension no longer chosen as a POV
            // default loses its old type.
            foreach (var item in connection.DimensionsCache)
            {
                item.DimensionType = null;
            }

            foreach (var mappingType in EssbaseDataAdaptor.MappingTypes)
            {
                var uniqueNameToStore = PovDefaults.GetDimensionUniqueNameToStore(mappingType);
                if (!string.IsNullOrWhiteSpace(uniqueNameToStore))
                {
                    // Blank unique names and names not found in the cache are skipped. If two
                    // mapping types name the same dimension, the later one in MappingTypes wins.
                    var dimension = connection.DimensionsCache.TryGetByUniqueName(uniqueNameToStore);
                    if (dimension != null)
                    {
                        dimension.DimensionType = mappingType;
                    }
                }
            }
        }

        private void UpdateColumnHeaders()
        {
            _mappingService.UpdateColumnHeaders(Parent.Document);
        }

        private bool IsUnusedConnection(EssbaseDataConnection connection)
        {
            return _dataService.CheckConnectionNotInUse(Parent.Document, connection);
        }

        private bool IsOldCubeSelected()
        {
            // All four conditions must hold. A closed original never counts as the old cube, even
            // with an identical URL, server and cube.
            return _oldConnection.URL == Url &&
                   _oldConnection.Server == SelectedServer &&
                   _oldConnection.CubeName == SelectedCube &&
                   _oldConnection.ConnectionState != EssbaseConnectionState.ConnectionClosed;
        }

        private void ClearPovDefaultsMappings()
        {
            // Sets new POV defaults and blanks the unique-name and name keys for every mapping
            // type.
            PovDefaults = new Essbase_POVDefaults();

            foreach (var mappingType in EssbaseDataAdaptor.MappingTypes)
            {
                _newConnection.Configuration[EssbasePov.GetUniqName(mappingType)] = string.Empty;
                _newConnection.Configuration[EssbasePov.GetName(mappingType)] = string.Empty;
            }
        }

        private async Task<bool?> CheckFingerPrintMatchedAsync()
        {
            try
            {
                using (GetBusyStateToken(Properties.Resources.BusyIndicatorDownloadingDimensionsText))
                {
                    // Dimensions load off the UI thread. The new fingerprint is stored in the
                    // working copy's Configuration before it is compared with the original's
                    // FingerPrint entry.
                    await Task.Run(() => _newConnection.LoadDimensions());

                    _newConnection.StoreFingerPrintInConfig();
                }

                var oldFingerPrint = _oldConnection.Configuration["FingerPrint"];
                return _newConnection.DoesConfigFingerPrintMatched(oldFingerPrint);
            }
            catch (Essbase.Data.Exceptions.EssbaseException exc)
            {
                // Essbase errors add the exception message to the error shown to the user; other
                // exceptions show only the generic text. Both cases fall through to return null.
                Log.Error(string.Format(
                    "An Essbase error occurred during loading dimensions (URL = {0}, Cube={1})\nCause:{2}",
                    Url, SelectedCube, exc));

                ShowError(
                    Properties.Resources.EssbaseConnectionEditorViewModelLoadingDimensionsErrorMessage +
                    "\n" + exc.Message);
            }
            catch (Exception exc)
            {
                Log.Error(string.Format(
                    "An error occurred during loading dimensions (URL = {0}, Cube={1})\nCause:{2}",
                    Url, SelectedCube, exc));

                ShowError(Properties.Resources.EssbaseConnectionEditorViewModelLoadingDimensionsErrorMessage);
            }

            return null;
        }

        protected override IValidator GetValidator()
        {
            return new EssbaseConnectionViewModelValidator(isInAddMode: false);
        }
    }
}
