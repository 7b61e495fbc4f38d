/*
 * Base class for connections that read cell values and metadata through a web service adaptor. Its
 * settings are kept in the Configuration dictionary, and it moves through the states
 * ConnectionClosed, ConnectionOpen and ApplicationOpen. OpenApplication(bool) shows a login dialog
 * when no password is cached, then opens the application, reloads metadata when needed, and sets
 * the fingerprint, custom mappings and Status. GetCellData and GetCellsData query the adaptor only
 * in the ApplicationOpen state and otherwise return the empty placeholder from the subclass.
 * Subclasses supply the metadata storage, trees, validation and copying through the abstract
 * members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using Common;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using HFM;
using HFM.Data;
using HFM.Data.Exceptions;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Mappers;
using HFM.Properties;
using CommonServiceLocator;
using HFM.HFMLogIn;
using HFM.WebServiceAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Versioning;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace HFM.DataConnections
{
    /// <summary>
    /// Two connections are equal when Name, UniqueId, ConnectionType and a fixed set of
    /// configuration keys match. Live state, credentials and the adaptor are not compared.
    /// </summary>
    public abstract class HFMConnectionBase : CredentialsBasedDataConnection, IEquatable<HFMConnectionBase>
    {
        protected static log4net.ILog Log = LogHelper.GetLogger();
        /// <summary>
        /// Raised only through OnConnectionTimedOut; this class never raises it by itself.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionTimedOut;
        /// <summary>
        /// Backing value for ConnectionState. The getter can hide it and report ConnectionClosed,
        /// so reading the property may differ from what was last set.
        /// </summary>
        private HFMConnectionState _connectionState;

        /// <summary>
        /// This and the next three properties read and write Configuration under their own key
        /// names, so the values travel with the configuration. The same keys are among those
        /// compared in Equals.
        /// </summary>
        public string EndpointName
        {
            get { return Configuration.TryGetValue("EndpointName"); }
            set { Configuration["EndpointName"] = value; }
        }

        public string ClusterName
        {
            get { return Configuration.TryGetValue("ClusterName"); }
            set { Configuration["ClusterName"] = value; }
        }
        public string ApplicationName
        {
            get { return Configuration.TryGetValue("ApplicationName"); }
            set { Configuration["ApplicationName"] = value; }
        }

        public string Domain
        {
            get { return Configuration.TryGetValue("Domain"); }
            set { Configuration["Domain"] = value; }
        }

        /// <summary>
        /// Passed with every cell request. GenerateCustomDimensionMappings fills it when an
        /// application opens, and InjectHfmPropertiesFrom replaces its contents.
        /// </summary>
        public IDictionary<string, string> CustomDimensionMappings
        {
            get;
        } = new Dictionary<string, string>();
        public DataAdaptorInfo AdaptorInfo { get; }

        public IHfmDataMapper Mapper { get; protected set; }

        /// <summary>
        /// A '~'-joined, sorted list of dimension names (see GenerateFingerPrint). It is compared
        /// case-insensitively with the value stored in Configuration["FingerPrint"].
        /// </summary>
        public string FingerPrint { get; set; }

        /// <summary>
        /// Whatever state was last stored, the getter reports ConnectionClosed when the adaptor is
        /// null or its channel is neither Opened nor Created. A disposed or faulted client
        /// therefore reads as closed without anyone resetting the field.
        /// </summary>
        public HFM.Helpers.Enums.HFMConnectionState ConnectionState
        {
            get
            {
                return (VerifyWebServiceClientConnection())
                    ? _connectionState
                    : HFMConnectionState.ConnectionClosed;
            }
            set { _connectionState = value; }
        }

        protected internal IWebServiceAdaptor WebServiceAdaptor { get; set; }

        /// <summary>
        /// Dereferences WebServiceAdaptor, so it throws when the adaptor is null, for example after
        /// DisposeWebServiceClient.
        /// </summary>
        public bool NeedCredentialsForCluster => WebServiceAdaptor.NeedCredentialsForCluster;
        
        /// <summary>
        /// Set by the failure paths of OpenClusters and OpenApplication. This class never clears it
        /// on success, so it can still hold an earlier failure's message.
        /// </summary>
        public string LastOpenConnectionError { get; private set; }

        #region Services

        /// <summary>
        /// Resolved through the service locator when the object is built. CheckConnectionNotInUse
        /// is the only member that uses it.
        /// </summary>
        private readonly IDataService _dataService = ServiceLocator.Current.GetInstance<IDataService>();

        #endregion

        /// <summary>
        /// Holds trees per dimension type and custom dimension name. GetTree fills it lazily
        /// through GenerateTree, and ReloadMetadata empties it so trees built from old metadata are
        /// not reused.
        /// </summary>
        protected readonly DimensionTreeCache DimensionTreeCache = new DimensionTreeCache();

        /// <summary>
        /// Initialize is called from the base class constructor, so it runs before the body of any
        /// derived constructor.
        /// </summary>
        public HFMConnectionBase(IGenericDataConnection connection, DataAdaptorInfo adaptorInfo)
            : base(Guid.NewGuid(),
                   ServiceLocator.Current.GetInstance<ICurrentDocumentService>(),
                   ServiceLocator.Current.GetInstance<ITimeStampGenerator>(),
                   ServiceLocator.Current.GetInstance<IGenericDataConnectionFactory>(),
                   ServiceLocator.Current.GetInstance<IPropertyChangeTracker<GenericDataConnection>>())
        {
            AdaptorInfo = adaptorInfo;
            this.ConnectionState = HFMConnectionState.ConnectionClosed;
            this.InjectFrom(connection);
            this.Initialize();
        }

        /// <summary>
        /// Unlike the other constructor, this one copies no settings and does not assign a state,
        /// so _connectionState keeps its default value.
        /// </summary>
        public HFMConnectionBase(DataAdaptorInfo adaptorInfo)
            : base(Guid.NewGuid(),
                   ServiceLocator.Current.GetInstance<ICurrentDocumentService>(),
                   ServiceLocator.Current.GetInstance<ITimeStampGenerator>(),
                   ServiceLocator.Current.GetInstance<IGenericDataConnectionFactory>(),
                   ServiceLocator.Current.GetInstance<IPropertyChangeTracker<GenericDataConnection>>())
        {
            AdaptorInfo = adaptorInfo;
            this.Initialize();
        }

        public abstract void Initialize();

        public abstract void GenerateCustomDimensionMappings();
        protected abstract void ClearMetadata();
        internal abstract List<CellTextInfo> GetCellTexts();

        public bool HasMetaData() => WebServiceAdaptor.HasMetadata();

        /// <summary>
        /// Runs the synchronous overload on a thread-pool thread. Any login dialog is still shown
        /// on the UI thread, because ShowLoginDialog marshals through the Dispatcher.
        /// </summary>
        public async Task<bool> OpenApplicationAsync(bool applicationChanged)
        {
            return await Task.Run(() => OpenApplication(applicationChanged));
        }

        /// <summary>
        /// With no cached password it asks for credentials first. It tries to open only if a
        /// password now exists and the application is not already open. The result is the final
        /// state check, so an application that was already open returns true without any call.
        /// </summary>
        public bool OpenApplication(bool applicationChanged)
        {
            if (string.IsNullOrEmpty(LoginInfo.Password))
                ShowLoginDialog();

            if (!string.IsNullOrEmpty(LoginInfo.Password) && ConnectionState != HFM.Helpers.Enums.HFMConnectionState.ApplicationOpen)
                OpenApplication(LoginInfo.Password, applicationChanged);
            return ConnectionState == HFM.Helpers.Enums.HFMConnectionState.ApplicationOpen;
        }

        /// <summary>
        /// Returns the empty placeholder when the application is not open, the object is invalid,
        /// or the call fails. A ResponseException is only logged, but any other exception also
        /// marks the connection closed, so later reads return empty until it is reopened.
        /// </summary>
        public object GetCellData(IGenericDataObject dataObj)
        {
            if (ConnectionState == HFM.Helpers.Enums.HFMConnectionState.ApplicationOpen)
            {
                try
                {
                    if (DataObjectIsValid(dataObj))
                    {
                        return WebServiceAdaptor.GetCellData(dataObj, CustomDimensionMappings);
                    }
                }
                catch (ResponseException ex)
                {
                    Log.ErrorFormat("Error during GetCellData() : {0}", ex);
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Error during GetCellData() : {0}", ex);
                    ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ConnectionClosed;
                }
            }
            return GetEmptyCellData();
        }

        /// <summary>
        /// All requests go to the adaptor in one batch, and results are put back at their original
        /// positions. Example: with three objects where only 0 and 2 are valid, two are sent,
        /// results land in slots 0 and 2, and slot 1 keeps the empty placeholder.
        /// </summary>
        public IReadOnlyList<object> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            // Enumerable.Repeat puts the same instance in every slot. If GetEmptyCellData returns
            // a reference object, all unfilled slots share it.
            var output = Enumerable.Repeat(GetEmptyCellData(), dataObjects.Count).ToList();

            if (ConnectionState != HFMConnectionState.ApplicationOpen)
                return output;

            try
            {
                var validLookUps = dataObjects.Select((dataObject, index) => new
                    {dataObject, index}).Where(p => DataObjectIsValid(p.dataObject)).ToList();

                if (!validLookUps.Any())
                    return output;

                var cellData = WebServiceAdaptor.GetCellsData(validLookUps.Select(o=>o.dataObject).ToList(), CustomDimensionMappings);

                // Each result is matched by its position in validLookUps. This relies on the
                // adaptor returning results in the same order as the objects it was given.
                for (var i = 0; i < cellData.Count; i++)
                {
                    output[validLookUps[i].index] = cellData[i];
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error during GetCellData() : {0}", ex);
                ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ConnectionClosed;
            }
            return output;
        }

        /// <summary>
        /// Does nothing after the user cancelled the login or when the state is not
        /// ConnectionClosed. If creating the client fails, the error is logged and the state stays
        /// closed.
        /// </summary>
        public void OpenConnectionToServer()
        {
            if (LoginInfo.IsCancelledLoggingProcess)
                return;

            if (ConnectionState != HFMConnectionState.ConnectionClosed)
                return;

            try
            {
                WebServiceAdaptor.CreateAndOpenWebServiceClient(EndpointName);
            }
            catch (Exception ex)
            {
                Log.Error($"Error during OpenConnectionToServer() : {ex}");
                return;
            }

            ConnectionState = HFMConnectionState.ConnectionOpen;
        }

        /// <summary>
        /// Order: Account, then the custom dimension unique names in the dictionary's enumeration
        /// order, then the fixed dimensions. GenerateFingerPrint sorts this list, so the order does
        /// not affect the fingerprint.
        /// </summary>
        public List<string> GetDimensionNames()
        {
            var dimensionNames = new List<string> {"Account"};
            var customDimensionUniqueNames = GetCustomDimensionNamesAndUniqueNames().Select(info => info.Value);
            dimensionNames.AddRange(customDimensionUniqueNames);
            dimensionNames.Add("Entity"); 
            dimensionNames.Add("View");
            dimensionNames.Add("Period");
            dimensionNames.Add("Year");
            dimensionNames.Add("Scenario");
            dimensionNames.Add("Value");
            dimensionNames.Add("Icp");
            return dimensionNames;
        }

        public void OnConnectionTimedOut() => ConnectionTimedOut.Raise(this, new EventArgs());

        /// <summary>
        /// Trees are built once per key by the subclass's GenerateTree and then served from the
        /// cache until it is cleared.
        /// </summary>
        internal IEnumerable<object> GetTree(HFMDimensionType hfmDimensionType, string customDimensionUniqueName)
        {
            return DimensionTreeCache.GetOrAddTree(hfmDimensionType, customDimensionUniqueName, GenerateTree);
        }

        /// <summary>
        /// Copies the adaptor (shallow), a cloned LoginInfo, the fingerprint and the mappings.
        /// Clear comes before AddRange so no old mapping survives the copy.
        /// </summary>
        protected void InjectHfmPropertiesFrom(HFMConnectionBase connection)
        {
            WebServiceAdaptor = connection.WebServiceAdaptor.ShallowCopy();
            SetLoginInfo(connection.LoginInfo.Clone());
            FingerPrint = connection.FingerPrint;
            CustomDimensionMappings.Clear();
            CustomDimensionMappings.AddRange(connection.CustomDimensionMappings);
        }

        /// <summary>
        /// A "-", null or empty value is always invalid.
        /// </summary>
        internal bool IsMappedValueIsValid(HFMMappingDimensionType mappingType, string mappedValue)
        {
            bool isValid = false;
            if (mappedValue != "-" && !string.IsNullOrEmpty(mappedValue))
            {
                if (mappingType == HFMMappingDimensionType.Entity)
                {
                    // For entity mappings, only the part after the first '.' is checked, and it
                    // is checked as an Entity member. Example: "A100.E1" checks "E1", while "E1"
                    // alone checks "E1". The result is false when no metadata is loaded.
                    var hfmMappedValues = mappedValue.Split('.');
                    if (HasMetaData())
                    {
                        var hfmEntity = hfmMappedValues.Length > 1 ? hfmMappedValues[1] : hfmMappedValues[0];
                        isValid = WebServiceAdaptor.IsMetadataItemExist(HFMDimensionType.Entity, hfmEntity);
                    }
                }
                else
                {
                    // Other mapping types are first converted to a dimension type by the Mapper.
                    // Mapper is set by ReloadMetadata, so it must have run before this branch.
                    var hfmMemberType = Mapper.MappingDimensionType2DimensionType(mappingType);
                    isValid = CheckMemberExists(hfmMemberType, mappedValue);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Moves a closed connection to ConnectionOpen, stores the credentials, then makes a probe
        /// call whose result is discarded. Returning without an exception is what counts as
        /// success. Each failure stores a message in LastOpenConnectionError. Connection and
        /// unknown errors also mark the connection closed.
        /// </summary>
        internal bool OpenClusters(string password)
        {
            ChangeConnectionStateToOpen();
            try
            {
                WebServiceAdaptor.SetCredentials(new Credentials(LoginInfo.UserName, password));
                WebServiceAdaptor.GetApplicationNames("test");
                return true;
            }
            catch (System.Security.Authentication.AuthenticationException)
            {
                LastOpenConnectionError = Resources.HFMLogInViewModelInvalidCredentialsMessage;
            }
            catch (ConnectionException e)
            {
                ProcessOpenConnectionError(e, e.Message, "Connection error during OpenClusters()");
            }
            catch (Exception e)
            {
                ProcessOpenConnectionError(e, "Unknown error", "Unknown error during OpenClusters()");
            }
            return false;
        }

        /// <summary>
        /// Refuses when the application is already open or the login was cancelled. Otherwise it
        /// opens the application, then in order: reloads metadata, sets the fingerprint, builds the
        /// mappings, sets Status, and finally marks ApplicationOpen.
        /// </summary>
        internal bool OpenApplication(string password, bool applicationChanged)
        {
            if (!CouldApplicationBeOpen())
                return false;

            ChangeConnectionStateToOpen();
            try
            {
                var isApplicationOpen = WebServiceAdaptor.OpenApplication(Domain, LoginInfo.UserName, password, ClusterName, ApplicationName);

                if (!isApplicationOpen)
                {
                    LastOpenConnectionError = Resources.HFMLogInViewModelInvalidCredentialsMessage;
                    return false;
                }

                // The non-short-circuit '|' always evaluates HasMetadata. A reload happens when
                // there is no metadata or the caller says the application changed.
                if (!WebServiceAdaptor.HasMetadata() | applicationChanged)
                    ReloadMetadata();

                // The fingerprint is recomputed only from freshly loaded metadata, so it is
                // compared against the stored configuration value below.
                if (IsCheckFingerPrint())
                {
                    SetFingerPrint();
                }

                GenerateCustomDimensionMappings();

                // Fail only when fingerprint checking is on, the fingerprint differs from the
                // stored one, and the data service reports the connection as in use. Every other
                // combination is Pass.
                Status = HasFingerPrintMismatch() && !CheckConnectionNotInUse()
                    ? DataAdaptorStatus.Fail
                    : DataAdaptorStatus.Pass;
                ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ApplicationOpen;
                return true;
            }
            catch (System.Security.Authentication.AuthenticationException)
            {
                LastOpenConnectionError = Resources.HFMLogInViewModelInvalidCredentialsMessage;
            }
            catch (ConnectionException e)
            {
                ProcessOpenConnectionError(e, e.Message, "Connection error during OpenApplication()");
            }
            catch (Exception e)
            {
                ProcessOpenConnectionError(e, "Unknown error", "Unknown error during OpenApplication()");
            }
            return false;
        }

        /// <summary>
        /// Builds a placeholder item for a path that cannot be resolved. Its label is the last
        /// label in the path, or empty when the path has none, and it gets a fixed icon for invalid
        /// items.
        /// </summary>
        internal CustomHFMMetadataCacheItem CreateLabelBasedNewMetadatacacheItem(string path)
        {
            var label = HFMHelper.GetLabelsFromPath(path).LastOrDefault() ?? string.Empty;
            const string invalidIconPath = "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png";
            return new CustomHFMMetadataCacheItem(invalidIconPath)
            {
                Path = path,
                MetadataCacheItem = HFMHelper.GetInvalidMetaDataItem(label)
            };
        }

        /// <summary>
        /// After this, WebServiceAdaptor is null. ConnectionState then reports closed, and members
        /// that use the adaptor directly, such as HasMetaData, would throw.
        /// </summary>
        internal void DisposeWebServiceClient()
        {
            WebServiceAdaptor.ClearMetadata();
            ClearMetadata();
            WebServiceAdaptor.DisposeWebServiceClient();
            WebServiceAdaptor = null;
        }

        /// <summary>
        /// CloseConnection only acts in the ConnectionOpen state, so an open application is not
        /// closed here. The cached password and both metadata stores are still cleared, and the
        /// state is forced to closed.
        /// </summary>
        internal void ClearData()
        {
            CloseConnection();
            ClearCachedPassword();
            WebServiceAdaptor.ClearMetadata();
            ClearMetadata();
            ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ConnectionClosed;
        }

        /// <summary>
        /// Closes the channel only when the state is ConnectionOpen and the channel is Opened. A
        /// failed Close is logged, and the state still becomes closed.
        /// </summary>
        internal void CloseConnection()
        {
            if (ConnectionState == HFMConnectionState.ConnectionOpen)
            {
                if (WebServiceAdaptor != null)
                {
                    if (WebServiceAdaptor.State == CommunicationState.Opened)
                    {
                        try
                        {
                            WebServiceAdaptor.Close();
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorFormat("Error during CloseConnectionToServer() : {0}", ex);
                        }
                    }
                }
                ConnectionState = HFMConnectionState.ConnectionClosed;
            }
        }

        /// <summary>
        /// A successful close returns to ConnectionOpen, and a failure drops to closed. The finally
        /// block clears the metadata in both cases, so an application reopened later reloads it.
        /// </summary>
        public void CloseApplication()
        {
            if (ConnectionState == HFMConnectionState.ApplicationOpen)
            {
                try
                {
                    WebServiceAdaptor.CloseApplication();
                    ConnectionState = HFMConnectionState.ConnectionOpen;
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Error during CloseApplication() : {0}", ex);
                    ConnectionState = HFMConnectionState.ConnectionClosed;
                }
                finally
                {
                    WebServiceAdaptor.ClearMetadata();
                    ClearMetadata();
                }
            }
        }

        internal void ClearAnyExistingDimensionTrees() => DimensionTreeCache.Clear();

        /// <summary>
        /// Failures are swallowed: the connection is marked closed and an empty collection is
        /// returned.
        /// </summary>
        public IReadOnlyCollection<string> GetApplicationNames(string cluster)
        {
            try
            {
                return WebServiceAdaptor.GetApplicationNames(cluster);
            }
            catch (Exception ex)
            {
                Log.Error($"Error during GetHFMApplicationInfo() : {ex}");
                ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ConnectionClosed;
                return Enumerable.Empty<string>().ToReadOnly();
            }
        }

        /// <summary>
        /// Unlike GetApplicationNames, this rethrows after logging and marking the connection
        /// closed, so callers must handle the exception.
        /// </summary>
        public IReadOnlyCollection<string> TryGetClusterNames()
        {
            try
            {
                return WebServiceAdaptor.GetClusterNames();
            }
            catch (Exception ex)
            {
                Log.Error($"Error during GetClusterNames() : {ex}");
                ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ConnectionClosed;
                throw;
            }
        }

        /// <summary>
        /// When the adaptor is null or returns no metadata, the current metadata is kept unchanged.
        /// </summary>
        public void LoadMetadata()
        {
            var metadata = WebServiceAdaptor?.GetApplicationMetadata();
            if (metadata == null)
                return;

            SetConnectionMetadata(metadata);
        }
        protected abstract void SetConnectionMetadata(object metadata);

        internal abstract IReadOnlyCollection<object> GenerateTree(HFMDimensionType hfmDimensionType, string customDimUniqueName);

        /// <summary>
        /// Reverse lookup in the name-to-unique-name dictionary. It returns the first name whose
        /// unique name matches, or an empty string when none does.
        /// </summary>
        internal string GetDimensionName(string dimUniqName)
        {
            foreach (var customDim in GetCustomDimensionNamesAndUniqueNames())
            {
                if (customDim.Value == dimUniqName)
                    return customDim.Key;
            }
            return string.Empty;
        }

        internal abstract string GetFirstValidPathForItemByIdForCustomDimensions(int id, string customDimensionName);

        /// <summary>
        /// Saves the current fingerprint as the baseline that HasFingerPrintMismatch compares
        /// against on later openings.
        /// </summary>
        internal void StoreFingerPrintInConfig()
        {
            Configuration["FingerPrint"] = FingerPrint;
        }

        internal void SetFingerPrint() => FingerPrint = GenerateFingerPrint();

        
        /// <summary>
        /// Example: dimension names Year, Account and Entity produce "Account~Entity~Year". Sorting
        /// makes the result independent of the dictionary's order.
        /// </summary>
        private string GenerateFingerPrint()
        {
            var dimNames = GetDimensionNames();
            return dimNames == null ? string.Empty : string.Join("~", dimNames.Order());
        }

        /// <summary>
        /// The copy gets its own deep-copied adaptor and is marked ConnectionOpen so that
        /// OpenApplication can go ahead. Errors are only logged, so the returned copy may not have
        /// its application open.
        /// </summary>
        public HFMConnectionBase DeepCopy()
        {
            var connection = ShallowCopy();
            try
            {
                connection.WebServiceAdaptor = WebServiceAdaptor.DeepCopy();
                connection.ConnectionState = HFM.Helpers.Enums.HFMConnectionState.ConnectionOpen;
                // Skipped after a cancelled login, so the copy does not show a login dialog again.
                if (!LoginInfo.IsCancelledLoggingProcess)
                    connection.OpenApplication(false);
            }
            catch (Exception ex)
            {
                Log.Error($"Could not establish connection to server: {ex}");
            }
            return connection;
        }

        public abstract bool IsCheckFingerPrint();

        /// <summary>
        /// Created counts as usable, so a client that has been built but not yet opened does not
        /// make ConnectionState report closed.
        /// </summary>
        private bool VerifyWebServiceClientConnection() => WebServiceAdaptor != null && (WebServiceAdaptor.State == CommunicationState.Opened || WebServiceAdaptor.State == CommunicationState.Created);

        /// <summary>
        /// Shows the modal dialog synchronously on the UI thread at Send priority, blocking the
        /// caller until it closes. On cancel, IsCancelledLoggingProcess becomes true, and later
        /// opening paths then skip. User name and password are copied back even on cancel.
        /// </summary>
        public void ShowLoginDialog()
        {
            try
            {
                Log.Info("Show 'HFM Log In' Dialog");

                Dispatcher.Invoke(() =>
                {
                    var logInDialog = CreateHfmLogInDialog();
                    bool? logInResult = logInDialog.ShowDialog();
                    var isLoginSuccessful = logInResult.HasValue && logInResult.Value;
                    if (isLoginSuccessful)
                        Domain = logInDialog.HFMLogInViewModel.Domain;
                    LoginInfo.AreCredentialsValid = isLoginSuccessful;
                    LoginInfo.IsCancelledLoggingProcess = !isLoginSuccessful;
                    LoginInfo.UserName = logInDialog.HFMLogInViewModel.UserName;
                    LoginInfo.Password = logInDialog.HFMLogInViewModel.Password;                    
                }, DispatcherPriority.Send);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat(
                    $"An exception occurred when getting HFM Login Credentials\n{ex}");
            }
        }

        /// <summary>
        /// The user name comes from saved settings. The domain field is offered only when the
        /// cluster does not need separate credentials.
        /// </summary>
        private HFMLogInDialog CreateHfmLogInDialog()
        {
            var hfmLogInDialog = new HFMLogInDialog();
            hfmLogInDialog.Initialise();
            hfmLogInDialog.HFMLogInViewModel.Connection = this;
            hfmLogInDialog.HFMLogInViewModel.ConnectionDetails = new ConnectionDetails(Name, EndpointName, ClusterName, ApplicationName);
            hfmLogInDialog.HFMLogInViewModel.UserName = Settings.Default.HFMUserName;
            hfmLogInDialog.HFMLogInViewModel.Domain = Domain;
            hfmLogInDialog.HFMLogInViewModel.DoesSupportDomain = !NeedCredentialsForCluster;
            hfmLogInDialog.Owner = Application.Current.MainWindow;
            return hfmLogInDialog;
        }

        private bool CheckConnectionNotInUse() => _dataService.CheckConnectionNotInUse(Document, this);

        /// <summary>
        /// Both conditions must hold: the application is not already open and the user has not
        /// cancelled the login.
        /// </summary>
        private bool CouldApplicationBeOpen()
        {
            return ConnectionState != HFM.Helpers.Enums.HFMConnectionState.ApplicationOpen && !LoginInfo.IsCancelledLoggingProcess;
        }

        /// <summary>
        /// Only promotes a closed connection. An ApplicationOpen state is never moved back to
        /// ConnectionOpen here.
        /// </summary>
        private void ChangeConnectionStateToOpen()
        {
            if (ConnectionState != HFMConnectionState.ConnectionClosed)
                return;
            ConnectionState = HFMConnectionState.ConnectionOpen;
        }

        /// <summary>
        /// Trees are cleared before the metadata is loaded, and the mapper is created only
        /// afterwards, so both reflect the new metadata.
        /// </summary>
        private void ReloadMetadata()
        {
            ClearAnyExistingDimensionTrees();
            LoadMetadata();
            Mapper = WebServiceAdaptor.HFMMapperFactory();
        }

        /// <summary>
        /// A missing stored value differs from any non-empty fingerprint, so a new configuration
        /// counts as a mismatch when checking is on.
        /// </summary>
        private bool HasFingerPrintMismatch() => IsCheckFingerPrint() && !string.Equals(Configuration.TryGetValue("FingerPrint"), FingerPrint, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Shared failure path for the open methods: it records the message for the user, logs
        /// details, and marks the connection closed.
        /// </summary>
        private void ProcessOpenConnectionError(Exception e, string message, string logMessage)
        {
            LastOpenConnectionError = message;
            Log.Error($"{logMessage} : {e}");
            ConnectionState = HFMConnectionState.ConnectionClosed;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HFMConnectionBase);
        }

        public bool Equals(HFMConnectionBase other)
        {
            // The object cast forces a reference null check, so no overloaded equality operator is
            // used here.
            if ((object)other == null)
                return false;
            var configurationKeysThatShouldStillBeEqual = new[]
            {
                "EndpointName", "Domain",
                "ClusterName", "ApplicationName",
                "POV_Scenario_Path", "POV_View_Path",
                "POV_ICP_Path"
            };
            return Name == other.Name
                && UniqueId == other.UniqueId
                && ConnectionType == other.ConnectionType
                && AreConfigurationsEqual(Configuration, other.Configuration, configurationKeysThatShouldStillBeEqual);
        }

        /// <summary>
        /// Uses only UniqueId and ConnectionType, which Equals also compares, so equal connections
        /// produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (UniqueId + ConnectionType).GetHashCode();
        }

        /// <summary>
        /// A missing key counts as an empty string, so an absent "Domain" on one side equals an
        /// empty "Domain" on the other.
        /// </summary>
        private static bool AreConfigurationsEqual(IDictionary<string, string> configuration1, IDictionary<string, string> configuration2, IEnumerable<string> keys)
        {
            return keys.All(key =>
                (configuration1.TryGetValue(key) ?? string.Empty) == (configuration2.TryGetValue(key) ?? string.Empty));
        }

        internal abstract bool IsCustomDimensionValidForAccount(int accountId, string dimensionUniqueName, HfmPovInfo customMemberInfo);

        protected abstract object GetEmptyCellData();

        internal abstract Dictionary<string, IEnumerable<object>> GetCustomDimensionsHierarchy();

        internal abstract Dictionary<string, string> GetCustomDimensionNamesAndUniqueNames();

        internal abstract int GetCustomDimensionID(string dimensionName);

        internal abstract HFMCustomItemType GetCustomDimensionItemType(string dimensionUniqName);

        public abstract bool DataObjectIsValid(IGenericDataObject completeDataObject);

        public abstract bool DoesConfigFingerPrintMatched(string fingerPrint);

        internal abstract CustomHFMAccountCacheItem GetAccountCacheItemFromTree(string path, IEnumerable<object> accountHierarchy);

        internal abstract CustomHFMMetadataCacheItem GetMetaDataCacheItemFromTree(string path, IEnumerable<object> hierarchy, HFMDimensionType type, string customDimensionUniqName);

        internal abstract bool CheckMemberExists(HFMDimensionType dimensionType, string labelToFindBy);

        public abstract HFMConnectionBase ShallowCopy();

        public abstract void InjectMetadata(HFMConnectionBase connection);
    }
}
