/*
 * Wraps one Essbase endpoint, server and cube as a credentials-based data connection whose
 * settings live in the inherited Configuration dictionary. Opening goes through
 * TryOpenSessionIfNeeded, which reuses the current session while endpoint, user and password are
 * unchanged. LoadMetaDataIfNeeded then fills DimensionsCache, regenerates the Dim-numbered
 * mappings and recomputes FingerPrint. The fingerprint of the loaded dimensions is compared with
 * the one saved in Configuration, so a cube whose dimensions changed is reported and left closed.
 * When no password is cached, a login dialog is raised on the UI dispatcher instead of connecting.
 * Cell reading, validation and dimension cache building are delegated to injected services that
 * receive this connection.
 */
using DataAdaptors.Common.Contracts;
using Essbase.Data;
using Essbase.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common.Extensions;
using Data;
using Essbase.Data.Exceptions;
using DataAdaptors.Common.GenericDataConnection;
using Data.Interfaces;
using EnsureThat;
using Essbase.EssbaseLogInDialog;
using log4net;
using Services.Application.Contracts;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;
using Common.ViewModelInfrastructure;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;
using TaxonomyData;
using TaxonomyData.Enums;
using Essbase.ConfigureParameters;
using Common;
using System.Diagnostics.CodeAnalysis;
using Services.Contracts.MessagePanel;
using Services.Application.Contracts.MessageService;
using Essbase.Models;
using Common.Enums;
using Essbase.Data.Interfaces;
using static Essbase.Enums;
using Essbase.Properties;

namespace Essbase
{
    public class EssbaseDataConnection : CredentialsBasedDataConnection, IConvertToTaxonomyNodeSlim, IEquatable<EssbaseDataConnection>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EssbaseDataConnection));

        /// <summary>
        /// Used by Clone, ShallowCopy and DeepCopy to create a fresh instance with its own services
        /// before state is copied into it.
        /// </summary>
        private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;

        //Services
        private readonly IMessageService _messageService;
        private readonly IMessagePanel _messagePanel;
        private readonly IEssbaseEndpointService _essbaseEndpointService;
        private readonly IDataObjectValidator _dataObjectValidator;
        private readonly IEssbaseCellReader _essbaseCellReader;
        private readonly IEssbaseConfigurationProvider _configurationProvider;
        private readonly IDimensionCacheBuilder _dimensionCacheBuilder;

        private readonly IInteractionDialogService _interactionDialogService;
        private readonly Func<EssbaseDataConnection, EssbaseLogInViewModel> _essbaseLogInViewModelFactory;

        /// <summary>
        /// Live session used by every query method; null until TryOpenSessionIfNeeded runs and set
        /// back to null by SetConnectionNullAndClosed. ShallowCopy and
        /// InjectConfigurationAndMetadata hand this same object to another instance.
        /// </summary>
        private IEssbaseConnection _connection;
        /// <summary>
        /// Endpoint-with-server, user name and password joined with '|' for the session in
        /// _connection; null means the next TryOpenSessionIfNeeded creates a new connection even
        /// when _connection is set.
        /// </summary>
        private string _lastSessionKey;

        /// <summary>
        /// Set by TryOpenSessionIfNeeded on failure and cleared at the start of each private
        /// OpenConnectionToServer attempt; TryShowLastOpenConnectionError displays it once and then
        /// clears it.
        /// </summary>
        public string LastOpenConnectionError { get; set; }
        
        public string CubeName
        {
            get => Configuration.TryGetValue(nameof(CubeName));
            set => Configuration[nameof(CubeName)] = value;
        }

        /// <summary>
        /// Fingerprint of the dimensions currently in DimensionsCache; the saved fingerprint is
        /// held separately under the FingerPrint key of Configuration and is only copied there by
        /// StoreFingerPrintInConfig.
        /// </summary>
        public string FingerPrint { get; set; }

        public string URL
        {
            get => Configuration.TryGetValue(nameof(URL));
            set => Configuration[nameof(URL)] = value;
        }

        public string Server
        {
            get
            {
                var serverName = Configuration.TryGetValue(nameof(Server));

                if (serverName == null)
                {
                    // A missing Server key is filled from the legacy lookup and written back
                    // through the setter; because the setter removes the default name, a default
                    // result is recomputed on every read, and reading this property can change
                    // Configuration.
                    Server = serverName = GetLegacyServerName();
                }

                return serverName;
            }
            set
            {
                // The default server name is never stored, so a connection using it keeps no
                // Server key.
                if (value != EssbaseDataConstants.DefaultServerName)
                {
                    Configuration[nameof(Server)] = value;
                }
                else
                {
                    Configuration.Remove(nameof(Server));
                }
            }
        }

        public bool DoesAllowDuplicateMemberNames
        {
            // A missing key reads as false; a stored value other than "True" or "False"
            // (case-insensitive) makes bool.Parse throw.
            get =>
                Configuration.TryGetValue(nameof(DoesAllowDuplicateMemberNames), out var value) &&
                bool.Parse(value);
            set => Configuration[nameof(DoesAllowDuplicateMemberNames)] = value.ToString();
        }

        //For backcompat for documents where they have no Server in the URL nor "Server" in the dataobject config
        private string GetLegacyServerName()
        {
            // Resolution order: the part of URL after the first '?', then the default server name
            // when no session exists, then the first server the open session lists, or an empty
            // string when it lists none.
            if (this.URL != null)
            {
                // The group captures everything after the first '?', so "endpoint?srv" yields
                // "srv"; a URL without '?' or with nothing after it does not match. This is the
                // reverse of what GetEndpointWithServer builds.
                var match = Regex.Match(this.URL, "^[^?]+\\?(.+)$");

                if (match.Success)
                {
                    return match.Groups[1].Value;
                }
            }

            if (_connection == null)
            {
                return EssbaseDataConstants.DefaultServerName;
            }
            else
            {
                return GetServers().FirstOrDefault() ?? string.Empty;
            }
        }

        public EssbaseConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Outcome of the last open or metadata load: Pass, FingerPrintMismatchOnly or Fail. The
        /// private OpenConnectionToServer overwrites whatever LoadMetaDataIfNeeded set with its own
        /// final result.
        /// </summary>
        public EssbaseConnectionStatus ConnectionMetadataStatus { get; private set; }

        public override bool AllowsAutomationPanelUpdate => true;

        /// <summary>
        /// Starts as the shared empty cache and is replaced as a whole by InjectDimensionsCache
        /// rather than changed in place.
        /// </summary>
        public EssbaseDimensionCache DimensionsCache { get; set; } = EssbaseDimensionCache.Empty;

        /// <summary>
        /// Maps generated config keys (Dim1, Dim2, ...) to dimension unique names; this one
        /// instance lives as long as the connection and is only cleared and refilled.
        /// </summary>
        public DimensionMappings DimensionMappings { get; } = new DimensionMappings();

        /// <summary>
        /// Each instance gets a new Guid through the base constructor and starts closed, with no
        /// session and an empty dimension cache.
        /// </summary>
        public EssbaseDataConnection(
            ICurrentDocumentService currentDocumentService,
            ITimeStampGenerator timeStampGenerator,
            IGenericDataConnectionFactory genericDataConnectionFactory,
            IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
            IMessageService messageService,
            IMessagePanel messagePanel,
            IPropertyChangeTracker<GenericDataConnection> propertyChangeTracker,
            IEssbaseEndpointService essbaseEndpointService,
            IDataObjectValidator dataObjectValidator,
            IEssbaseCellReader essbaseCellReader,
            IEssbaseConfigurationProvider configurationProvider,
            IDimensionCacheBuilder dimensionCacheBuilder,
            IInteractionDialogService interactionDialogService,
            Func<EssbaseDataConnection, EssbaseLogInViewModel> essbaseLogInViewModelFactory)
            : base(Guid.NewGuid(), currentDocumentService, timeStampGenerator, genericDataConnectionFactory, propertyChangeTracker)
        {
            Ensure.That(essbaseDataConnectionFactory, nameof(essbaseDataConnectionFactory)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(messagePanel, nameof(messagePanel)).IsNotNull();
            Ensure.That(essbaseEndpointService, nameof(essbaseEndpointService)).IsNotNull();
            Ensure.That(configurationProvider, nameof(configurationProvider)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(essbaseLogInViewModelFactory, nameof(essbaseLogInViewModelFactory)).IsNotNull();

            _essbaseDataConnectionFactory = essbaseDataConnectionFactory;

            _messageService = messageService;
            _messagePanel = messagePanel;
            _essbaseEndpointService = essbaseEndpointService;
            _dataObjectValidator = dataObjectValidator;
            _essbaseCellReader = essbaseCellReader;
            _configurationProvider = configurationProvider;
            _dimensionCacheBuilder = dimensionCacheBuilder;

            _interactionDialogService = interactionDialogService;
            _essbaseLogInViewModelFactory = essbaseLogInViewModelFactory;

            ConnectionState = EssbaseConnectionState.ConnectionClosed;
        }

        /// <summary>
        /// Runs LoadDimensions on a thread-pool thread so the caller can await it without blocking.
        /// </summary>
        internal async Task LoadDimensionsAsync()
        {
            await Task.Run(() => LoadDimensions());
        }

        internal void LoadDimensions()
        {
            Log.DebugFormat("Begin Loading Dimensions only...");

            // Opens or reuses a session with the stored URL and cached password before _connection
            // is used below.
            TryOpenSessionIfNeeded(this.URL, this.LoginInfo.Password);

            var tempDimensionsCache = new ObservableCollection<EssbaseDimension>();

            // With no cube name, or a cube the server does not return, the empty collection is
            // still injected, which empties DimensionsCache, the mappings and the fingerprint.
            if (!string.IsNullOrEmpty(this.CubeName))
            {
                var cube = _connection.TryGetCube(this.Server, this.CubeName);

                if (cube != null)
                {
                    foreach (var dimension in cube.Dimensions)
                    {
                        // Each cube dimension becomes an EssbaseDimension built from its member
                        // count and the duplicate-name setting; unlike LoadMetaDataIfNeeded this
                        // path does not use the dimension cache builder.
                        tempDimensionsCache.Add(new EssbaseDimension(new CustomDimensionItem(dimension), dimension.MemberCount, this.DoesAllowDuplicateMemberNames, _configurationProvider));
                    }
                }
            }

            // Mappings and fingerprint are both derived from DimensionsCache, so they are rebuilt
            // only after the new cache is in place.
            InjectDimensionsCache(tempDimensionsCache);

            GenerateDimensionMappings();

            SetFingerPrint();

            Log.DebugFormat("End Loading Dimensions only");
        }

        internal EssbaseDimension TryGetDimensionFromDimensionCache(string dimensionUniqueName)
        {
            return this.DimensionsCache.TryGetByUniqueName(dimensionUniqueName);
        }

        /// <summary>
        /// Returns the member in dimension~member form when a query using it runs on the server, or
        /// an empty string for empty input, a connection that cannot be opened, or any query error.
        /// </summary>
        internal string ValidateMember(string dimensionName, string customMember)
        {
            if (string.IsNullOrEmpty(customMember))
            {
                return string.Empty;
            }

            if (ConnectionState != EssbaseConnectionState.ConnectionOpen)
            {
                // A closed connection is reopened with a metadata reload; without a cached
                // password that call shows the login dialog instead, the state stays closed and
                // the method returns empty.
                OpenConnectionToServer(MetadataLoadingType.ReloadFingerPrintMatched, false, null);

                if (ConnectionState != EssbaseConnectionState.ConnectionOpen)
                {
                    return string.Empty;
                }
            }
            
            try
            {
                // Every mapped dimension except the one being validated is marked used, so only
                // dimensionName itself can contribute to the select list.
                var usedDimensionNames = new HashSet<string>(DimensionMappings.UniqueNames.Where(di => di != dimensionName));
                var memberLookFor = EssbaseHelper.GetResolvedValue(customMember);

                // The select list holds the resolved member only when dimensionName maps to a
                // static dimension in the cache, giving for example SELECT {[Jan]} ON COLUMNS, { }
                // ON ROWS FROM the cube.
                var selectNonAxisDimensions = GetQueryDimensionMemberListForValidation(memberLookFor, usedDimensionNames);

                string query = $"SELECT {{{selectNonAxisDimensions}}} ON COLUMNS, {{ }} ON ROWS FROM {this.CubeName}";

                using (var command = _connection.CreateCommand(this.Server, this.CubeName, query))
                {
                    // The command may be created before the session is open; opening here is
                    // followed by a metadata refresh before the query runs.
                    if (_connection.State != System.Data.ConnectionState.Open)
                    {
                        _connection.Open();
                        _connection.RefreshMetadata();
                    }
                    // The result of Read is not kept; the call serves to make an unacceptable
                    // member raise an exception into the catch below.
                    command.Read();

                    // For a qualified member such as "[Year].[Jan]" the character after the first
                    // ']' (index 6, the '.') becomes '~', giving "[Year]~[Jan]"; with more than
                    // one ']' the first one is never last, so index + 1 stays in range.
                    if (memberLookFor.CountOf('[') > 1 && memberLookFor.CountOf(']') > 1)
                    {
                        var firstClosingBracketIndex = memberLookFor.IndexOf(']');
                        var memberChars = memberLookFor.ToCharArray();
                        memberChars[firstClosingBracketIndex + 1] = '~';
                        return new string(memberChars);
                    }

                    // Otherwise the dimension name is prefixed with '~', so "Year" and "Jan" give
                    // "Year~Jan", and a member equal to its dimension name returns just that name.
                    return (dimensionName != memberLookFor) ? dimensionName + "~" + memberLookFor : dimensionName;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error occurred while fetching Essbase Dimension Members - {0}", ex);

                return string.Empty;
            }
        }

        internal List<KeyValuePair<string, string>> GetStaticDimensionMappedKeys()
        {
            // The result holds the config-key/unique-name pairs whose dimension is static.
            var staticDimensions = new HashSet<string>(
                from dim in DimensionsCache
                where dim.IsStaticDimension
                select dim.CustomDimension.Dimension.UniqueName);

            // The HashSet of static unique names keeps each membership test here constant-time.
            var staticDimensionMappings = from pair in DimensionMappings.UniqueNameByConfigKey
                                          where staticDimensions.Contains(pair.Value)
                                          select pair;

            return staticDimensionMappings.ToList();
        }

        /// <summary>
        /// Resets the instance to a closed state without metadata and drops the cached password, so
        /// the next open asks for credentials again.
        /// </summary>
        internal void ClearData()
        {
            _connection?.Close(true);
            // Clearing the session key forces TryOpenSessionIfNeeded to create a new connection,
            // since the closed object still in _connection would otherwise be reused for matching
            // credentials.
            _lastSessionKey = null;

            DimensionMappings.Clear();
            DimensionsCache = EssbaseDimensionCache.Empty;
            FingerPrint = string.Empty;

            ClearCachedPassword();

            ConnectionState = EssbaseConnectionState.ConnectionClosed;
        }

        internal IReadOnlyList<string> GetPreviouslySavedDimensions()
        {
            // A missing saved fingerprint is treated as an empty string, which splits into a list
            // holding one empty entry rather than an empty list.
            return GetDimensionsFromFingerPrint(
                Configuration.TryGetValue("FingerPrint") ?? string.Empty);
        }

        /// <summary>
        /// Compares only endpoint, server and cube; reading Server on either side may write a
        /// legacy server name into that side's Configuration.
        /// </summary>
        internal bool CheckConnectionEquals(EssbaseDataConnection other)
        {
            return other != null &&
                other.URL == URL &&
                other.Server == Server &&
                other.CubeName == CubeName;
        }

        internal void SetFingerPrint()
        {
            FingerPrint = GenerateFingerPrintFromDimensionCache();
        }

        /// <summary>
        /// Persists the fingerprint of the loaded dimensions as the saved one that later opens
        /// compare against.
        /// </summary>
        internal void StoreFingerPrintInConfig()
        {
            Configuration["FingerPrint"] = FingerPrint;
        }

        internal IReadOnlyList<string> GetDimensionsFromFingerPrint()
        {
            return GetDimensionsFromFingerPrint(Configuration["FingerPrint"]);
        }

        internal bool DoesConfigFingerPrintMatched(string otherFingerPrint)
        {
            // Plain string equality; a missing saved fingerprint only matches null.
            return Configuration.TryGetValue("FingerPrint") == otherFingerPrint;
        }

        internal void RefreshMetadata()
        {
            _connection?.RefreshMetadata();
        }

        /// <summary>
        /// Builds the dimension cache through the cache builder, then mappings and fingerprint,
        /// unless the loading type says the current cache suffices. Every failure is logged, sets
        /// Fail and drops the connection instead of propagating.
        /// </summary>
        internal void LoadMetaDataIfNeeded(MetadataLoadingType metadataLoadingType)
        {
            // && binds tighter than ||: loading is skipped for None, or for LoadFingerPrintMatched
            // when a cache is already loaded; ReloadFingerPrintMatched and other types always
            // rebuild.
            var notNeedToLoadMetadata =
                metadataLoadingType == MetadataLoadingType.None ||

                metadataLoadingType == MetadataLoadingType.LoadFingerPrintMatched &&
                DimensionsCache.IsNotEmpty();

            if (notNeedToLoadMetadata)
            {
                return;
            }

            // A cancelled login dialog (see GetPasswordFromLoginScreen) leaves no credentials, so
            // loading is skipped with Fail.
            if (LoginInfo.IsCancelledLoggingProcess)
            {
                ConnectionMetadataStatus = EssbaseConnectionStatus.Fail;

                return;
            }
            try
            {
                // The flag passed in is true only for ReloadFingerPrintMatched; the second
                // returned value reports whether the builder found a fingerprint different from
                // the saved configuration.
                var (tempDimensionsCache, isFingerPrintConfigDifferemt) =
                    _dimensionCacheBuilder.CreateDimensionCache(this, metadataLoadingType == MetadataLoadingType.ReloadFingerPrintMatched);

                InjectDimensionsCache(tempDimensionsCache);

                GenerateDimensionMappings();

                SetFingerPrint();

                // A difference is reported as FingerPrintMismatchOnly rather than Fail, so the
                // loaded metadata is kept.
                ConnectionMetadataStatus = isFingerPrintConfigDifferemt
                    ? EssbaseConnectionStatus.FingerPrintMismatchOnly
                    : EssbaseConnectionStatus.Pass;
            }
            catch (EssbaseConnectionException e)
            {
                // The handlers differ only in what the user sees: a resource warning for
                // connection errors, the Essbase message as cause for other Essbase errors, and
                // nothing for any other exception. The first matching catch wins, so the specific
                // types stay above Exception.
                Log.ErrorFormat(@"Connection error occurred when loading metadata. {0}", e);

                _messageService.ShowWarning(Properties.Resources.EssbaseDataConnectionLoadMetadataConnectionErrorMessage);

                ProcessLoadingMetadataError();
            }
            catch (EssbaseException e)
            {
                Log.ErrorFormat(@"An Essbase error occurred when loading metadata. {0}", e);

                _messageService.ShowWarning("An Essbase error occurred when loading metadata.\nCause: " + e.Message);

                ProcessLoadingMetadataError();
            }
            catch (Exception e)
            {
                Log.ErrorFormat(@"An error occurred when loading metadata. {0}", e);

                ProcessLoadingMetadataError();
            }
        }

        /// <summary>
        /// Dereferences _connection directly, so a session must already exist.
        /// </summary>
        internal IEssbaseCube TryGetCube()
        {
            return _connection.TryGetCube(this.Server, this.CubeName);
        }

        private void ProcessLoadingMetadataError()
        {
            // Closes and discards the session and marks the adaptor failed before the metadata
            // failure is recorded.
            SetConnectionNullAndClosed();

            ConnectionMetadataStatus = EssbaseConnectionStatus.Fail;
        }

        /// <summary>
        /// Opens the session for the given endpoint and password, loads metadata, then checks the
        /// loaded fingerprint against the saved one; ConnectionMetadataStatus ends as Pass,
        /// FingerPrintMismatchOnly or Fail.
        /// </summary>
        internal void OpenConnectionToServer(string endpoint, string password, MetadataLoadingType metadataLoadingType, BusyState busyState)
        {
            LastOpenConnectionError = null;

            // Stays Fail unless a success branch below changes it, so every exception path ends
            // with Fail.
            var resultConnectingToServerResult = EssbaseConnectionStatus.Fail;

            try
            {
                if (!TryOpenSessionIfNeeded(endpoint, password))
                {
                    // A session failure leaves ConnectionState unchanged and returns before the
                    // final status assignment; the reason is left in LastOpenConnectionError.
                    ConnectionMetadataStatus = EssbaseConnectionStatus.Fail;

                    Status = DataAdaptorStatus.Fail;

                    return;
                }

                // The state is marked open before metadata loads; a metadata failure closes it
                // again through SetConnectionNullAndClosed.
                ConnectionState = EssbaseConnectionState.ConnectionOpen;

                // The previous busy text is saved and restored after the download message, so the
                // caller's message reappears.
                var previousBusyMessage = busyState?.ChangeMessage(string.Format(
                        Properties.Resources.EssbaseConnectionEditorViewModelDownloadingMetadataForConnectionMessage,
                        MessageDisplayName));

                LoadMetaDataIfNeeded(metadataLoadingType);

                busyState?.ChangeMessage(previousBusyMessage);

                if (ConnectionMetadataStatus != EssbaseConnectionStatus.Fail)
                {
                    // A saved fingerprint that differs from the one just computed means the cube's
                    // dimensions changed since it was saved; the connection is reported in the
                    // message panel and marked closed, though the session object is kept. Without
                    // a saved fingerprint any loaded metadata passes.
                    if (Configuration.ContainsKey("FingerPrint") && !DoesConfigFingerPrintMatched(FingerPrint))
                    {
                        Log.DebugFormat("Essbase OpenConnectionToServer - Fingerprint Mismatch found- New {0} , Old {1}", FingerPrint, Configuration["FingerPrint"]);

                        _messagePanel.AddMessage(new MessageItem
                        {
                            Message = string.Format(Properties.Resources.EssbaseDataConnectionFingerPrintMisMatchMEssage, Name),
                            Date = DateTime.Now,
                            Category = MessageCategoryType.DataAdaptorRefresh,
                            Status = MessageItemStatusEnum.Error
                        });

                        Status = DataAdaptorStatus.Fail;
                        ConnectionState = EssbaseConnectionState.ConnectionClosed;
                        resultConnectingToServerResult = EssbaseConnectionStatus.FingerPrintMismatchOnly;
                    }
                    else
                    {
                        Status = DataAdaptorStatus.Pass;
                        resultConnectingToServerResult = EssbaseConnectionStatus.Pass;
                    }
                }
            }
            catch (EssbaseConnectionException e)
            {
                ProcessOpenConnectionToServerError(
                    $@"Error occurred when opening essbase connection to server. {e}");
            }
            catch (EssbaseCacheExpiredException e)
            {
                ProcessOpenConnectionToServerError(
                    $@"ADOMD Cache Expired - while opening essbase connection to server. {e}");
            }
            catch (Exception e)
            {
                ProcessOpenConnectionToServerError(
                    $@"Error occurred when establishing an essbase connection. {e}");
            }

            // This overwrites the status LoadMetaDataIfNeeded set, so a builder result of
            // FingerPrintMismatchOnly becomes Pass when the saved fingerprint matches the
            // recomputed one.
            ConnectionMetadataStatus = resultConnectingToServerResult;
        }

        /// <summary>
        /// Closes and forgets the session while leaving _lastSessionKey as is; with _connection
        /// null the next TryOpenSessionIfNeeded creates a new connection anyway.
        /// </summary>
        internal void SetConnectionNullAndClosed()
        {
            if (_connection != null)
            {
                _connection.Close(true);
                _connection = null;
            }

            ConnectionState = EssbaseConnectionState.ConnectionClosed;

            Status = DataAdaptorStatus.Fail;
        }

        /// <summary>
        /// Reads the label stored on the data object under the config key EssbaseHelper derives for
        /// the dimension; a missing key gives an empty string.
        /// </summary>
        internal string GetLabelFromDataObjectConfig(string dimUniqName, IGenericDataObject dataObject, DimensionMappings dimensionMappings)
        {
            var key = EssbaseHelper.GetConfigKeyForLabel(dimUniqName, dimensionMappings);

            if (dataObject.Configuration.TryGetValue(key, out var dimensionLabel))
            {
                return dimensionLabel;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as the label, using the path key instead.
        /// </summary>
        internal string GetPathFromDataObjectConfig(string dimUniqName, IGenericDataObject dataObject, DimensionMappings dimensionMappings)
        {
            var key = EssbaseHelper.GetConfigKeyForPath(dimUniqName, dimensionMappings);

            if (dataObject.Configuration.TryGetValue(key, out var path))
            {
                return path;
            }

            return string.Empty;
        }

        /// <summary>
        /// Appends '?' and the server name, so endpoint "E" with server "S" gives "E?S"; an empty
        /// or default server, or an endpoint that already contains '?', leaves it unchanged.
        /// </summary>
        private string GetEndpointWithServer(string endpoint)
        {
            if (!string.IsNullOrWhiteSpace(Server) && Server != EssbaseDataConstants.DefaultServerName && !endpoint.Contains("?"))
            {
                return endpoint + "?" + Server;
            }

            return endpoint;
        }

        /// <summary>
        /// Returns true when a usable session exists: the current one if endpoint-with-server, user
        /// and password are unchanged, or a newly created and opened one. On failure it records a
        /// user-facing message in LastOpenConnectionError and returns false instead of throwing.
        /// </summary>
        internal bool TryOpenSessionIfNeeded(string endpoint, string password)
        {
            var url = GetEndpointWithServer(endpoint);

            var sessionKey = url + "|"
                 + this.LoginInfo.UserName + "|"
                 + password;

            if (_connection != null && sessionKey == _lastSessionKey)
            {
                return true;
            }

            try
            {
                // Cleared first so that a failure below leaves no key that could match the
                // replaced connection.
                _lastSessionKey = null;
                _connection = _essbaseEndpointService.CreateConnection(url, this.LoginInfo.UserName, password);

                try
                {
                    // A cache-expired error on open is recovered by refreshing metadata, and the
                    // session still counts as opened.
                    _connection.Open();
                }
                catch (EssbaseCacheExpiredException)
                {
                    _connection.RefreshMetadata();
                }

                // Stored only after Open succeeds or recovers, so the next call with the same
                // credentials reuses this connection.
                _lastSessionKey = sessionKey;

                Log.DebugFormat("Essbase OpenConnectionToServer - Metadata Refreshed");

                return true;
            }
            catch (EssbaseAuthenticationException innerEx)
            {
                // Authentication failures show the resource text plus the inner cause when there
                // is one.
                LastOpenConnectionError = Properties.Resources.EssbaseLogInInvalidCredentialsError;

                if (!string.IsNullOrWhiteSpace(innerEx.InnerException?.Message))
                {
                    LastOpenConnectionError += Environment.NewLine + Environment.NewLine + innerEx.InnerException.Message;
                }

                Log.ErrorFormat("Essbase - An authentication error ocurred while openning session: {0}", innerEx);
            }
            catch (EssbaseException innerEx)
            {
                LastOpenConnectionError = innerEx.Message;

                if (!string.IsNullOrWhiteSpace(innerEx.InnerException?.Message))
                {
                    // The inner message is appended only when it differs from the outer one, so
                    // the same text is not shown twice.
                    if (innerEx.Message != (innerEx.InnerException?.Message))
                    {
                        LastOpenConnectionError += Environment.NewLine + Environment.NewLine + innerEx.InnerException.Message;
                    }
                }

                Log.ErrorFormat("Essbase - An essbase exception ocurred while openning session: {0}", innerEx);
            }
            catch (Exception innerEx)
            {
                LastOpenConnectionError = "Unknown error." + Environment.NewLine + Environment.NewLine + innerEx.Message;

                if (!string.IsNullOrWhiteSpace(innerEx.InnerException?.Message))
                {
                    if (innerEx.Message != (innerEx.InnerException?.Message))
                    {
                        LastOpenConnectionError += Environment.NewLine + Environment.NewLine + innerEx.InnerException.Message;
                    }
                }

                Log.ErrorFormat("Essbase - An unspecified exception ocurred while openning session: {0}", innerEx);
            }

            return false;
        }

        /// <summary>
        /// Any failure while opening also wipes the password, so the next open goes through the
        /// login dialog.
        /// </summary>
        private void ProcessOpenConnectionToServerError(string errorMessage)
        {
            ResetLogInCredentials();

            SetConnectionNullAndClosed();

            Log.ErrorFormat(errorMessage);
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        private static IReadOnlyList<string> GetDimensionsFromFingerPrint(string fingerPrint)
        {
            // Splits the fingerprint back on '~' into unique names, in the sorted order
            // GenerateFingerPrint produced; an empty string yields one empty entry.
            var storedDimensionUniqueNames = fingerPrint.Split(new[] { '~' });

            return storedDimensionUniqueNames.ToList();
        }

        private string GenerateFingerPrintFromDimensionCache()
        {
            return GenerateFingerPrint(DimensionsCache.Select(dim => dim.CustomDimension.Dimension.UniqueName));
        }

        /// <summary>
        /// Adds memberToLookFor once per mapped unique name that is not in usedDimensionNames and
        /// resolves to a static dimension; empty names and unknown dimensions are skipped, and the
        /// entries are joined with commas.
        /// </summary>
        private string GetQueryDimensionMemberListForValidation(string memberToLookFor, ISet<string> usedDimensionNames)
        {
            var nonAxisDims = new List<string>();

            foreach (var dimUniqueName in DimensionMappings.UniqueNames)
            {
                if (string.IsNullOrEmpty(dimUniqueName))
                {
                    continue;
                }

                var dimension = usedDimensionNames.Contains(dimUniqueName) ? null : DimensionsCache.TryGetByUniqueName(dimUniqueName);

                if (dimension?.IsStaticDimension == true)
                {
                    nonAxisDims.Add(memberToLookFor);
                }
            }

            return string.Join(",", nonAxisDims);
        }

        /// <summary>
        /// Shows the login dialog synchronously on the UI thread at Send priority and stores the
        /// outcome in LoginInfo; exceptions are logged and not rethrown.
        /// </summary>
        private void GetPasswordFromLoginScreen()
        {
            try
            {
                Log.Info("Show 'Essbase Log In' Dialog");

                Dispatcher.Invoke(() =>
                {
                    var processInteractionRequest = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<EssbaseLogInViewModel>>>(
                        typeof(EssbaseLogInView).FullName);

                    processInteractionRequest.Raise(
                        new Confirmation<EssbaseLogInViewModel>
                        {
                            Title = Properties.Resources.EssbaseLogInDialogTitle,
                            Content = _essbaseLogInViewModelFactory(this)
                        },
                        confirmation =>
                        {
                            // Cancelling marks the credentials invalid and sets
                            // IsCancelledLoggingProcess, which makes OpenConnectionToServer and
                            // LoadMetaDataIfNeeded return with Fail while the flag stays set.
                            LoginInfo.AreCredentialsValid = confirmation.Confirmed;
                            LoginInfo.IsCancelledLoggingProcess = !LoginInfo.AreCredentialsValid;

                            if (confirmation.Confirmed)
                            {
                                // Only the credentials are stored here; no connection is opened
                                // from this callback.
                                LoginInfo.UserName = confirmation.Content.UserName;
                                LoginInfo.Password = confirmation.Content.Password;
                            }
                            else
                            {
                                ClearCachedPassword();
                            }
                        });
                }, DispatcherPriority.Send);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat($@"An error occurred during logging in for Essbase Connection. {ex}");
            }
        }

        /// <summary>
        /// Keys follow cache order starting at 1, so a cache of Year then Account gives Dim1=Year
        /// and Dim2=Account, while the fingerprint of the same cache is sorted as Account~Year.
        /// </summary>
        private void GenerateDimensionMappings()
        {
            DimensionMappings.Clear();

            var counter = 1;

            foreach (var dimension in DimensionsCache)
            {
                DimensionMappings.Add($"Dim{counter}", dimension.CustomDimension.Dimension.UniqueName);

                counter++;
            }
        }

        private void ResetLogInCredentials()
        {
            // The user name falls back to the saved application setting and the password is
            // emptied.
            this.LoginInfo.UserName = Properties.Settings.Default.EssbaseUserName;
            this.LoginInfo.Password = string.Empty;
        }

        /// <summary>
        /// A null argument keeps the current cache; otherwise a new cache object is built from the
        /// sequence.
        /// </summary>
        private void InjectDimensionsCache(IEnumerable<EssbaseDimension> dimensionsCache)
        {
            if (dimensionsCache == null)
            {
                return;
            }

            this.DimensionsCache = new EssbaseDimensionCache(dimensionsCache);
        }

        /// <summary>
        /// A null argument keeps the current mappings; otherwise they are replaced, not merged,
        /// because Clear runs before Inject.
        /// </summary>
        private void InjectDimensionMappings(DimensionMappings dimensionMappings)
        {
            if (dimensionMappings == null)
            {
                return;
            }

            this.DimensionMappings.Clear();
            this.DimensionMappings.Inject(dimensionMappings);
        }

        public bool HasStoredFingerprint()
        {
            // A key holding only whitespace counts as no fingerprint.
            var foundInConfig = Configuration.TryGetValue("FingerPrint", out var fingerprint);

            return foundInConfig && !string.IsNullOrWhiteSpace(fingerprint);
        }

        /// <summary>
        /// After the base copy, an Essbase source also contributes login info, fingerprint,
        /// dimension cache and mappings; the session is not copied here.
        /// </summary>
        public override void InjectFrom(IGenericDataConnection genericConnection)
        {
            base.InjectFrom(genericConnection);

            if (genericConnection is EssbaseDataConnection connection)
            {
                SetLoginInfo(connection.LoginInfo);
                FingerPrint = connection.FingerPrint;
                InjectDimensionsCache(connection.DimensionsCache);
                InjectDimensionMappings(connection.DimensionMappings);
            }
        }

        /// <summary>
        /// Copies like InjectFrom and also takes the source's live session object and status, so
        /// both instances then use the same connection.
        /// </summary>
        public void InjectConfigurationAndMetadata(EssbaseDataConnection connection)
        {
            InjectFrom(connection);

            _connection = connection._connection;

            Status = connection.Status;
        }

        /// <summary>
        /// Opens or reuses a session with the stored URL and cached password so several queries can
        /// run on it.
        /// </summary>
        public override void OpenConnectionForMultipleQueries()
        {
            TryOpenSessionIfNeeded(this.URL, this.LoginInfo.Password);
        }

        /// <summary>
        /// Builds a non-usable root node for the connection; each static dimension becomes one
        /// usable child whose Type and Id join UniqueId with the dimension unique name repeated
        /// three times, and each other dimension adds one child per custom member.
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            var taxonomyNode = new TaxonomyNodeSlim
            {
                DisplayLabel = Name,
                Id = $"ess_{Name}",
                IsAbstract = false,
                IsUsable = false,
                Type = "ess:Adaptor>TypeIsConnection"
            };
            foreach (var dim in DimensionsCache)
            {
                if (dim.IsStaticDimension)
                {
                    taxonomyNode.Children.Add(new EssbaseDimensionNodeSlim(dim, this)
                        {
                            DisplayLabel = dim.CustomDimension.Dimension.UniqueName + "-" + dim.CustomDimension.Dimension.Name,
                            Type = "ess:" + UniqueId + "#" + dim.CustomDimension.Dimension.UniqueName + "#" + dim.CustomDimension.Dimension.UniqueName + "#" + dim.CustomDimension.Dimension.UniqueName,
                            Id = "ess_" + UniqueId + "#" + dim.CustomDimension.Dimension.UniqueName + "#" + dim.CustomDimension.Dimension.UniqueName + "#" + dim.CustomDimension.Dimension.UniqueName,
                            IsUsable = true,
                            IsAbstract = false,
                            PeriodType = PeriodType.NotApplicable,
                            SubstitutionGroup = SubstitutionGroupType.Item
                        });
                }
                else
                {
                    foreach (var memberItem in dim.CustomMembers)
                    {
                        taxonomyNode.Children.Add(memberItem.ToTaxonomyNodeSlim(UniqueId, dim, this, true));
                    }
                }
            }
            return taxonomyNode;
        }

        public DataAdaptorValidationResult DataObjectIsValid(IGenericDataObject completeDataObject)
        {
            return _dataObjectValidator.GetValidationResult(completeDataObject, this);
        }

        /// <summary>
        /// Entry point for opening: a cancelled login fails at once, a connection that is not
        /// closed only reloads metadata, an empty URL does nothing, a cached password opens the
        /// session, and otherwise the endpoint may be pinged before the login dialog is shown.
        /// </summary>
        public void OpenConnectionToServer(MetadataLoadingType metadataLoadingType, bool shouldPing, BusyState busyState)
        {
            if (LoginInfo.IsCancelledLoggingProcess)
            {
                ConnectionMetadataStatus = EssbaseConnectionStatus.Fail;

                return;
            }

            if (ConnectionState != EssbaseConnectionState.ConnectionClosed)
            {
                var previousBusyMessage = busyState?.ChangeMessage(string.Format(
                        Properties.Resources.EssbaseConnectionEditorViewModelDownloadingMetadataForConnectionMessage,
                        MessageDisplayName));

                LoadMetaDataIfNeeded(metadataLoadingType);

                busyState?.ChangeMessage(previousBusyMessage);

                return;
            }

            if (string.IsNullOrWhiteSpace(this.URL))
            {
                return;
            }

            // Without a password this call does not open the session; the dialog only stores
            // credentials, so a later call opens it.
            if (!string.IsNullOrEmpty(this.LoginInfo.Password))
            {
                OpenConnectionToServer(this.URL, this.LoginInfo.Password, metadataLoadingType, busyState);
            }
            else
            {
                try
                {
                    if (shouldPing)
                    {
                        _essbaseEndpointService.Ping(GetEndpointWithServer(this.URL), busyState);
                    }

                    GetPasswordFromLoginScreen();
                }
                catch (EssbaseEndpointException e)
                {
                    // Ping runs before the dialog, so an unreachable endpoint is logged and shown
                    // and the dialog is skipped.
                    Log.Error(
                        $@"An error occurred when ping '{this.URL}' endpoint: {e}");

                    _messageService.ShowError(e.Message);
                }
            }
        }

        /// <summary>
        /// These lookups dereference _connection directly and require a session opened through
        /// TryOpenSessionIfNeeded.
        /// </summary>
        public IEnumerable<string> GetServers()
        {
            return _connection.GetServerNames();
        }

        public IEnumerable<string> GetApplications()
        {
            return _connection.GetApplicationNames(this.Server);
        }

        public IEnumerable<string> GetDatabases(string application)
        {
            return _connection.GetDatabaseNames(this.Server, application);
        }

        public bool HasCube(string fullCubeName)
        {
            Ensure.That(fullCubeName, nameof(fullCubeName)).IsNotNullOrWhiteSpace();

            return _connection.TryGetCube(this.Server, fullCubeName) != null;
        }

        public IEssbaseCommand CreateQueryCommand(string query)
        {
            return _connection.CreateCommand(this.Server, this.CubeName, query);
        }

        public IReadOnlyList<EssbaseCellData> GetCellsData(IReadOnlyCollection<IGenericDataObject> completeDataObjects)
        {
            return _essbaseCellReader.GetCellsData(completeDataObjects, this);
        }

        public EssbaseCellData GetCellData(IGenericDataObject completeDataObject)
        {
            return _essbaseCellReader.GetCellData(completeDataObject, this);
        }

        public void TryShowLastOpenConnectionError()
        {
            // Each error is shown at most once because it is cleared after display.
            if (String.IsNullOrEmpty(LastOpenConnectionError))
            {
                return;
            }

            _messageService.ShowError(LastOpenConnectionError);

            LastOpenConnectionError = null;
        }

        public override object Clone()
        {
            // The clone is built from the factory and filled through InjectFrom, so it has no
            // session and starts closed.
            var clone = _essbaseDataConnectionFactory.Create();

            clone.InjectFrom(this);

            return clone;
        }

        public EssbaseDataConnection ShallowCopy()
        {
            // The copy shares this instance's connection object, session key and state, so a Close
            // through either one affects both.
            var clone = _essbaseDataConnectionFactory.Create();

            clone.InjectConfigurationAndMetadata(this);

            clone._connection = _connection;
            clone._lastSessionKey = _lastSessionKey;
            clone.ConnectionState = ConnectionState;

            return clone;
        }

        public EssbaseDataConnection DeepCopy()
        {
            var clone = ShallowCopy();

            // Replaces the shared connection with its own cloned one but keeps the copied session
            // key, so the copy reuses that clone for the same credentials.
            clone._connection = _connection?.Clone();

            return clone;
        }

        public string GenerateFingerPrint(IEnumerable<string> dimensionUniqueNames)
        {
            // Sorting makes the fingerprint independent of dimension order, so Year and Account
            // give "Account~Year"; an empty sequence gives an empty string.
            return string.Join("~", dimensionUniqueNames.Order());
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EssbaseDataConnection);
        }

        /// <summary>
        /// Equal when Configuration holds the same keys with the same values and Name, UniqueId and
        /// ConnectionType match; fingerprint, cache and session are not compared.
        /// </summary>
        public bool Equals(EssbaseDataConnection other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Equal counts plus every key of this found with an equal value in the other mean both
            // dictionaries hold exactly the same pairs.
            if (this.Configuration.Count != other.Configuration.Count)
            {
                return false;
            }

            foreach (var (key, value) in Configuration)
            {
                if (other.Configuration.TryGetValue(key, out var currentValue) &&
                    value == currentValue)
                {
                    continue;
                }

                return false;
            }

            return this.Name == other.Name && this.UniqueId == other.UniqueId && this.ConnectionType == other.ConnectionType;
        }

        public override int GetHashCode()
        {
            // Uses only UniqueId and ConnectionType, which Equals also requires to match, so equal
            // instances hash alike.
            return (UniqueId + ConnectionType).GetHashCode();
        }
    }
}
