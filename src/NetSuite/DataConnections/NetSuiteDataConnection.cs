/*
 * Connects a document data connection to NetSuite and answers cell value requests through a web
 * service adaptor. Opening gathers credentials, from a login dialog when neither a password nor a
 * full token pair exists, then calls a REST service to list the user's account and role logins.
 * When an account and role are stored, it also fetches a token, hands it to the adaptor and loads
 * metadata, from which the mapper, custom dimension mappings and cached dimension trees are built.
 * ConnectionState moves between ConnectionClosed, ConnectionOpen and ApplicationOpen; cell data is
 * served only in ApplicationOpen, and most failures drop back to ConnectionClosed. Account, role
 * and endpoint settings are kept in the inherited Configuration dictionary, and copies share
 * metadata while getting their own adaptor copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml;
using Common.Enums;
using Common.Extensions;
using Common.Interaction;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using log4net;
using Nito.AsyncEx;
using NetSuite.com.netsuite.webservices;
using NetSuite.Constants;
using NetSuite.Data;
using NetSuite.Data.Exceptions;
using NetSuite.Helpers;
using static NetSuite.Helpers.Enums;
using NetSuite.Mappers;
using NetSuite.Models;
using NetSuite.NetSuiteLogIn;
using NetSuite.Properties;
using NetSuite.Services;
using NetSuite.WebServiceAdaptor;
using Newtonsoft.Json;
using Prism.Interactivity.InteractionRequest;
using Services.Application.Contracts;
using IContext = Common.IContext;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;
using TaxonomyData;

namespace NetSuite.DataConnections
{
    /// <summary>
    /// Equality uses Name, UniqueId, ConnectionType and five configuration keys, while the hash
    /// uses only UniqueId and ConnectionType, so connections that compare equal also hash alike.
    /// </summary>
    public class NetSuiteDataConnection : CredentialsBasedDataConnection, IEquatable<NetSuiteDataConnection>, IConvertToTaxonomyNodeSlim
    {
        private readonly IConnectionFactory _connectionFactory;

        private readonly IInteractionDialogService _interactionDialogService;

        private readonly Func<NetSuiteDataConnection, NetSuiteLogInViewModel> _netSuiteLogInViewModelFactory;

        private readonly IContext _context;

        /// <summary>
        /// Holds the dimension trees that GetTree obtains by passing GenerateTree as the builder;
        /// ReloadMetadata clears it first so trees are rebuilt from fresh metadata, and ShallowCopy
        /// injects its contents into the copy.
        /// </summary>
        protected readonly DimensionTreeCache DimensionTreeCache = new DimensionTreeCache();

        /// <summary>
        /// One logger shared by every instance of the class.
        /// </summary>
        protected static ILog Log = LogManager.GetLogger(typeof(NetSuiteDataConnection));

        /// <summary>
        /// Backing field for ConnectionState; the open and close methods read it to skip work that
        /// is already done.
        /// </summary>
        private NetSuiteConnectionState _connectionState;
        /// <summary>
        /// Normally set through the MetaData property, whose setter also rebuilds Mapper;
        /// ShallowCopy writes this field directly, so the copy shares both the cache object and the
        /// source's Mapper.
        /// </summary>
        private NetSuiteMetadataCache _metaData;
        /// <summary>
        /// Replaced by the deserialized roles response on each successful OpenApplicationAsync;
        /// GetAccounts and GetRoleForAccount filter it, and ShallowCopy gives the copy a new list
        /// holding the same login objects.
        /// </summary>
        public List<NetSuiteLogin> Logins { get; private set; } = new List<NetSuiteLogin>();

        /// <summary>
        /// Raised only through OnConnectionTimedOut.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionTimedOut;

        /// <summary>
        /// Maps each custom segment label to its script id; GenerateCustomDimensionMappings
        /// rebuilds it after a metadata reload, and it is passed to the adaptor with every cell
        /// data request.
        /// </summary>
        public IDictionary<string, string> CustomDimensionMappings { get; } = new Dictionary<string, string>();

        public NetSuiteDataConnection(
            ICurrentDocumentService currentDocumentService,
            ITimeStampGenerator timeStampGenerator,
            IGenericDataConnectionFactory genericDataConnectionFactory,
            IPropertyChangeTracker<DataAdaptors.Common.GenericDataConnection.GenericDataConnection> propertyChangeTracker,
            IConnectionFactory connectionFactory,
            NetSuiteWebServiceAdaptor netSuiteWebServiceAdaptor,
            IContext context,
            IInteractionDialogService interactionDialogService,
            Func<NetSuiteDataConnection, NetSuiteLogInViewModel> netSuiteLogInViewModelFactory
            )
            : base(Guid.NewGuid(), currentDocumentService, timeStampGenerator, genericDataConnectionFactory, propertyChangeTracker)
        {
            _connectionFactory = connectionFactory;
            _context = context;
            _interactionDialogService = interactionDialogService;
            _netSuiteLogInViewModelFactory = netSuiteLogInViewModelFactory;

            WebServiceAdaptor = netSuiteWebServiceAdaptor;
            // Seeds the three standard dimensions with their empty-value resource strings, so each
            // has an entry before any member is chosen.
            Configuration["Classification"] = Resources.NetSuiteClassificationEmptyValue;
            Configuration["Department"] = Resources.NetSuiteDepartmentEmptyValue;
            Configuration["Location"] = Resources.NetSuiteLocationEmptyValue;
        }

        public override bool AllowsAutomationPanelUpdate
        {
            get { return true; }
        }

        public string AccountType
        {
            // Stored in Configuration rather than in a field, so the value travels with the
            // connection's configuration.
            get { return Configuration.TryGetValue("AccountType"); }
            set { Configuration["AccountType"] = value; }
        }
        public LoginAccount LoginAccount
        {
            // A new LoginAccount is built from two configuration entries on every read; the setter
            // writes both entries, so it needs a non-null value.
            get { return new LoginAccount((Configuration.TryGetValue("LoginAccountId")), (Configuration.TryGetValue("LoginAccountName"))); }
            set
            {
                Configuration["LoginAccountId"] = value.InternalId;
                Configuration["LoginAccountName"] = value.Name;
            }
        }

        public LoginRole Role
        {
            // Built the same way as LoginAccount from the RoleId and RoleName entries; the setter
            // needs a non-null value.
            get { return new LoginRole((Configuration.TryGetValue("RoleId")), Configuration.TryGetValue("RoleName")); }
            set
            {
                Configuration["RoleId"] = value.InternalId;
                Configuration["RoleName"] = value.Name;
            }
        }

        public string EndPointName
        {
            get { return Configuration.TryGetValue("EndpointName"); }
            set { Configuration["EndpointName"] = value; }
        }
        
        /// <summary>
        /// Token and TokenSecret are filled by GetToken and kept only in memory, not in
        /// Configuration.
        /// </summary>
        public string Token { get; set; }

        public string TokenSecret { get; set; }

        /// <summary>
        /// Replaced whenever MetaData is assigned, and again by ReloadMetadata from the adaptor's
        /// mapper factory.
        /// </summary>
        public INetSuiteDataMapper Mapper { get; protected set; }

        public string FingerPrint { get; set; }

        public NetSuiteConnectionState ConnectionState
        {
            get { return _connectionState; }
            set { _connectionState = value; }
        }

        /// <summary>
        /// Asks the adaptor, not the MetaData property; members below use it as the guard before
        /// touching Mapper or MetaData.
        /// </summary>
        public bool HasMetaData()
        {
            return WebServiceAdaptor.HasMetadata();
        }

        /// <summary>
        /// DisposeWebServiceClient sets this to null; members that call it without a null check
        /// need an adaptor to be assigned again first.
        /// </summary>
        protected internal IWebServiceAdaptor WebServiceAdaptor { get; set; }
        public bool NeedCredentialsForRole { get { return WebServiceAdaptor.NeedCredentialsForRole; } }
        /// <summary>
        /// Set by ProcessOpenConnectionError and left in place by a later successful open.
        /// </summary>
        public string LastOpenConnectionError { get; private set; }
        /// <summary>
        /// Shows the login dialog when the password is blank and the token pair is incomplete, then
        /// opens the application only if a password exists and the state is not already
        /// ApplicationOpen. Example: with a token pair set and an empty password, the dialog is
        /// skipped and the empty password, being non-null, still reaches the overload. The result
        /// reflects the final state, so an already open connection returns true without any
        /// request.
        /// </summary>
        public async Task<bool> OpenApplicationAsync(bool applicationChanged)
        {
            if (string.IsNullOrWhiteSpace(LoginInfo.Password) && (string.IsNullOrEmpty(Token) || string.IsNullOrEmpty(TokenSecret)))
            {
                ShowLoginDialog();
            }

            if (LoginInfo.Password != null &&
                 ConnectionState != NetSuiteConnectionState.ApplicationOpen)
            {
                await OpenApplicationAsync(LoginInfo.Password, applicationChanged);
            }

            return ConnectionState == NetSuiteConnectionState.ApplicationOpen;
        }

        public bool OpenApplication(bool applicationChanged)
        {
            // AsyncContext.Run runs the async overload on its own single-threaded context and
            // blocks the caller until it completes.
            return AsyncContext.Run(() => OpenApplicationAsync(applicationChanged));
        }

        /// <summary>
        /// Returns an empty ValueItem when the application is not open, the object is invalid, or
        /// the call fails. A ResponseException is only logged and keeps the connection usable; any
        /// other exception also closes it, so later calls return empty values until it is reopened.
        /// </summary>
        public object GetCellData(IGenericDataObject dataObj)
        {
            if (ConnectionState == NetSuiteConnectionState.ApplicationOpen)
            {
                try
                {
                    if (DataObjectIsValid(dataObj))
                        return WebServiceAdaptor.GetCellData(dataObj, CustomDimensionMappings);
                }
                catch (ResponseException exception)
                {
                    Log.ErrorFormat("Error during GetCellData() : {0}", exception);
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during GetCellData() : {0}", e);
                    ConnectionState = NetSuiteConnectionState.ConnectionClosed;
                }
            }

            return GetEmptyCellData();
        }

        private ValueItem GetEmptyCellData()
        {
            return new ValueItem();
        }

        public IReadOnlyList<ValueItem> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            // Every slot starts as an empty value, so the result always has one entry per input in
            // the same order, whatever is skipped or fails.
            var returnValue = Enumerable.Repeat(GetEmptyCellData(), dataObjects.Count).ToList();
            if (ConnectionState != NetSuiteConnectionState.ApplicationOpen)
            {
                return returnValue;
            }
            try
            {
                // Each object is paired with its original index before invalid ones are filtered
                // out, so results can be put back in place. Example: inputs A (invalid), B and C
                // give pairs (B,1) and (C,2); the adaptor's two results go to slots 1 and 2 and
                // slot 0 stays empty.
                var validDataObjectsWithIndex = dataObjects.Select((dataObject, index) => new { dataObject, index }).Where(p => DataObjectIsValid(p.dataObject)).ToList();
                if (!validDataObjectsWithIndex.Any())
                {
                    return returnValue;
                }
                var validDataObjects = validDataObjectsWithIndex.Select(o => o.dataObject).ToList();
                var cellsData = WebServiceAdaptor.GetCellsData(validDataObjects, CustomDimensionMappings);
                // Relies on the adaptor returning one result per valid object, in the order they
                // were sent.
                for (int i = 0; i < cellsData.Count; i++)
                {
                    returnValue[validDataObjectsWithIndex[i].index] = cellsData[i];
                }
            }
            catch (Exception e)
            {
                // Any failure, whether in the filter, the adaptor or the write-back, closes the
                // connection; slots already filled before the failure are kept in the returned
                // list.
                Log.ErrorFormat("Error during GetCellData() : {0}", e);
                ConnectionState = NetSuiteConnectionState.ConnectionClosed;
            }
            return returnValue;
        }

        /// <summary>
        /// Open connection to the server
        /// </summary>
        public void OpenConnectionToServer()
        {
            // Runs only from ConnectionClosed and only while the user has not cancelled the login.
            if (LoginInfo.IsCancelledLoggingProcess || ConnectionState != NetSuiteConnectionState.ConnectionClosed)
            {
                return;
            }

            try
            {
                WebServiceAdaptor.CreateAndOpenWebServiceClient();
            }
            catch (Exception e)
            {
                Log.Error(string.Format("Error during OpenConnectionToServer() : {0}", e));
            }

            // Also reached after the catch, so the state becomes ConnectionOpen whether or not
            // creating the client succeeded.
            ConnectionState = NetSuiteConnectionState.ConnectionOpen;
        }

        public List<string> GetDimensionNames()
        {
            // Order is Account, the script ids of the custom segments in metadata order, then
            // Entity, Classification, Department and Location; MetaData must be loaded because the
            // custom names come from it.
            var retVal = new List<string>() { "Account" };
            var names = GetCustomDimensionNamesAndUniqueNames().Select(info => info.Value);
            retVal.AddRange(names);
            retVal.Add("Entity");
            retVal.Add("Classification");
            retVal.Add("Department");
            retVal.Add("Location");
            return retVal;
        }

        public void OnConnectionTimedOut()
        {
            // The null-conditional call makes raising the event a no-op when nothing is
            // subscribed.
            ConnectionTimedOut?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Takes a shallow copy of the other adaptor and a clone of its login info, so later
        /// credential edits on either connection stay separate; the mapping dictionary has no
        /// setter, so it is emptied and refilled instead of replaced.
        /// </summary>
        protected void InjectNetSuitePropertiesFrom(NetSuiteDataConnection connection)
        {
            WebServiceAdaptor = connection.WebServiceAdaptor.ShallowCopy();
            SetLoginInfo(connection.LoginInfo.Clone());
            FingerPrint = connection.FingerPrint;
            CustomDimensionMappings.Clear();
            CustomDimensionMappings.AddRange(connection.CustomDimensionMappings);
        }

        /// <summary>
        /// Determines if a mapping has a corresponding value in the current connection
        /// </summary>
        /// <param name="mappingType">Mapping Type e.g. Account</param>
        /// <param name="mappedValue">value to be mapped</param>
        /// <returns></returns>
        internal bool IsMappedValueIsValid(NetSuiteMappingDimensionType mappingType, string mappedValue)
        {
            // "-" and an empty value count as having no mapping; anything else is converted to a
            // dimension type by Mapper and looked up by label in the adaptor's metadata.
            if (mappedValue == "-" || string.IsNullOrEmpty(mappedValue))
                return false;
            var dimensionType = Mapper.MappingDimensionType2DimensionType(mappingType);
            return CheckMemberExists(dimensionType, mappedValue);
        }

        /// <summary>
        /// Steps: skip when already open or cancelled, mark the connection open, fetch the login
        /// list, fetch a token and metadata when needed, then move to ApplicationOpen. Any
        /// exception closes the connection through ProcessOpenConnectionError and returns false.
        /// </summary>
        internal async Task<bool> OpenApplicationAsync(string password, bool applicationChanged)
        {
            //Check if the Open Application is conditional
            if (!CouldApplicationBeOpen()) return false;

            //Open connection to server
            ChangeConnectionStateToOpen();

            try
            {
                // The roles request authenticates with a header built from the user name and
                // LoginInfo.Password; the password parameter is used only for the token request
                // below.
                var response = await new HttpClient() { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue(Resources.NetSuiteRestServiceNLHeaderScheme, string.Format(Resources.NetSuiteRolesRestServiceHeader, LoginInfo.UserName, LoginInfo.Password)) } }.GetAsync(NetSuiteAppSettings.Current.GetRestServiceUrl(Resources.NetSuiteRolesRestServiceURL));
                var responseString = await response.Content.ReadAsStringAsync();
                // A failed response body is read as an error object and rethrown as an
                // AuthenticationException whose text is the numeric status, reason phrase, a
                // newline, then the error code and message, for example "Status Code: 401:
                // Unauthorized" followed by the code line.
                if (!response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<NetSuiteErrorResponse>(responseString);
                    throw new AuthenticationException(string.Format("Status Code: {0}: {1}{2}", (int)response.StatusCode, response.ReasonPhrase, Environment.NewLine) + result.Error.Code + ": " + result.Error.Message);
                }
                // Logins is replaced only after a successful response.
                Logins = JsonConvert.DeserializeObject<List<NetSuiteLogin>>(responseString);

                // A token and metadata are fetched only when the adaptor has no metadata and both
                // an account id and a role id are stored; on a first open without them only Logins
                // is filled, and SetWebServiceAdaptorCredentials can do this step once they are
                // chosen.
                if (!WebServiceAdaptor.HasMetadata() && !string.IsNullOrEmpty(LoginAccount.InternalId) && !string.IsNullOrEmpty(Role.InternalId))
                {
                    GetToken(LoginInfo.UserName, password, LoginAccount.InternalId, Role.InternalId);

                    WebServiceAdaptor.SetCredentials(Token, TokenSecret, LoginAccount.InternalId, Role.InternalId);

                    ReloadMetadata();
                }

                //If Fingerprint is being checked, finger print will be set during logging process
                if (IsCheckFingerPrint())
                {
                    SetFingerPrint();
                }

                //Change status of credentials
                Status = HasFingerPrintMismatch() ? DataAdaptorStatus.Fail : DataAdaptorStatus.Pass;

                // Reached only after every step above succeeded.
                ConnectionState = NetSuiteConnectionState.ApplicationOpen;

                return true;
            }
            catch (HttpRequestException reqExp)
            {
                // Network failures show the generic connection error resource, while the log keeps
                // the exception's own message.
                ProcessOpenConnectionError(reqExp, Resources.NetSuiteConnectionError, reqExp.Message);
                return false;
            }
            catch (AuthenticationException authExp)
            {
                // Authentication failures, including those thrown by GetToken, use their message
                // both as the shown error and in the log.
                ProcessOpenConnectionError(authExp, authExp.Message, authExp.Message);
                return false;
            }
            catch (Exception e)
            {
                // Any other exception, including an AggregateException from the blocking waits in
                // GetToken, is reported as an unknown error.
                ProcessOpenConnectionError(e, "Unknown error", "Unknown error during NetSuite Login");
                return false;
            }

        }

        /// <summary>
        /// Requests a token synchronously: the header is formatted from account id, user name,
        /// password, role id and the application id, and the URL from the lower-cased account id
        /// and the consumer key. Success sets Token and TokenSecret; failure throws an
        /// AuthenticationException with the same text format as the roles request. accountId must
        /// not be null because it is lower-cased.
        /// </summary>
        public void GetToken(string username, string password, string accountId, string roleId)
        {

            HttpClient client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                Resources.NetSuiteRestServiceNLHeaderScheme,
                string.Format(
                    Resources.NetSuiteMetadataRestServiceHeader,
                    accountId,
                    username,
                    password,
                    roleId,
                    NetSuiteAppSettings.Current.ApplicationId));

            var url = NetSuiteAppSettings.Current.GetRestServiceUrl(
                string.Format(
                    Resources.NetSuiteRestTokenURL,
                    accountId.ToLower(),
                    NetSuiteAppSettings.Current.ConsumerKey));

            // Result blocks the calling thread until the response arrives, and any failure
            // surfaces wrapped in an AggregateException.
            var response = client.GetAsync(url).Result;

            var responseString = response.Content.ReadAsStringAsync().Result;

            if (response.IsSuccessStatusCode)
            {
                var tokenResult = JsonConvert.DeserializeObject<AuthenticationToken>(responseString);

                Token = tokenResult.tokenId;

                TokenSecret = tokenResult.tokenSecret;
            }
            else
            {
                var result = JsonConvert.DeserializeObject<NetSuiteErrorResponse>(responseString);
                throw new AuthenticationException(string.Format("Status Code: {0}: {1}{2}", (int)response.StatusCode, response.ReasonPhrase, Environment.NewLine) + result.Error.Code + ": " + result.Error.Message);
            }
        }

        public void RevokeToken()
        {
            WebServiceAdaptor.RevokeToken();
        }
        /// <summary>
        /// Builds a placeholder item for a path: the label is the last label parsed from the path,
        /// or empty when there is none, and the item's metadata is the helper's invalid item for
        /// that label.
        /// </summary>
        internal CustomNetSuiteMetadataCacheItem CreateLabelBasedNewMetadatacacheItem(string path)
        {
            var label = NetSuiteHelper.GetLabelsFromPath(path).LastOrDefault() ?? string.Empty;

            return new CustomNetSuiteMetadataCacheItem("pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png")
            {
                Path = path,
                MetadataCacheItem = NetSuiteHelper.GetInvalidMetaDataItem(label)
            };
        }

        /// <summary>
        /// Disposes the underlying web service client used to communicate with the server
        /// </summary>
        internal void DisposeWebServiceClient()
        {
            // Metadata is cleared on both the adaptor and this connection before disposal, which
            // also sets Mapper to null through the MetaData setter; once the reference is dropped,
            // calls that go through WebServiceAdaptor need a new adaptor assigned first.
            WebServiceAdaptor.ClearMetadata();
            ClearMetadata();
            
            WebServiceAdaptor.DisposeWebServiceClient();
            WebServiceAdaptor = null;
        }
        internal void ClearData()
        {
            // Full reset: close the channel, forget the cached password and drop metadata on both
            // sides.
            CloseConnection();
            ClearCachedPassword();
            WebServiceAdaptor.ClearMetadata();
            ClearMetadata();
            ConnectionState = NetSuiteConnectionState.ConnectionClosed;
        }

        /// <summary>
        /// Close any open connections
        /// </summary>
        internal void CloseConnection()
        {
            // Already closed connections are left alone. Close is called only when the channel
            // reports Opened, a failing Close is only logged, and the state ends as
            // ConnectionClosed in every other case.
            if (ConnectionState == NetSuiteConnectionState.ConnectionClosed)
                return;
            if (WebServiceAdaptor != null)
            {
                if (WebServiceAdaptor.State == CommunicationState.Opened)
                {
                    try
                    {
                        WebServiceAdaptor.Close();
                    }
                    catch (Exception e)
                    {
                        Log.ErrorFormat("Error during CloseConnectionToServer() : {0}", e);
                    }
                }
            }
            ConnectionState = NetSuiteConnectionState.ConnectionClosed;

        }
        /// <summary>
        /// Close the application on the server
        /// </summary>
        public void CloseApplication()
        {
            // Runs only from ApplicationOpen. Success steps back to ConnectionOpen with the
            // channel still open, failure goes to ConnectionClosed, and metadata is cleared in
            // both cases so the next open loads it again.
            if (ConnectionState == NetSuiteConnectionState.ApplicationOpen)
            {
                try
                {
                    WebServiceAdaptor.CloseApplication();
                    ConnectionState = NetSuiteConnectionState.ConnectionOpen;
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Error during CloseApplication() : {0}", e);
                    ConnectionState = NetSuiteConnectionState.ConnectionClosed;
                }
                finally
                {
                    WebServiceAdaptor.ClearMetadata();
                    ClearMetadata();
                }
            }
        }

        internal void ClearAnyExistingDimensionTrees()
        {
            DimensionTreeCache.Clear();
        }

        internal IEnumerable<object> GetTree(NetSuiteDimensionType NetSuiteDimensionType, string customDimensionUniqueName)
        {
            // Trees are keyed by dimension type and custom dimension unique name, with
            // GenerateTree supplied as the builder.
            return DimensionTreeCache.GetOrAddTree(NetSuiteDimensionType, customDimensionUniqueName, GenerateTree);
        }

        /// <summary>
        /// Return the first role for account.
        /// The first role is the one set to the Security Role
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public LoginRole GetRoleForAccount(string accountId)
        {
            // Picks the role of the first login whose account id matches and whose role name
            // equals the security role resource. No match gives null; LoginRole.Empty is returned
            // only when the search throws, such as on a login without an account.
            try
            {
                return
                    Logins.FirstOrDefault(
                        login => login.account.InternalId == accountId && login.role.Name == Resources.NetSuiteSecurityRoleName)
                        ?.role;
            }
            catch (Exception e)
            {
                Log.Error(string.Format("Error during GetRolesForAccount() : {0}", e));
                return LoginRole.Empty;
            }
        }

        /// <summary>
        /// Retrieves a list of accounts with the specified Account Type
        ///  and the security role
        /// </summary>
        /// <returns></returns>
        public IReadOnlyCollection<LoginAccount> GetAccounts(string accountType)
        {
            try
            {
                // Keeps security-role logins, then accounts of the given type; an account appears
                // once per matching login, and a null Logins gives null. Failures close the
                // connection and are rethrown.
                return
                    Logins?.Where(login => login.role.Name == Resources.NetSuiteSecurityRoleName)
                        .Select(login => login.account)
                        .Where(acct => acct.Type == accountType)
                        .ToList();
            }
            catch (Exception e)
            {
                Log.Error(string.Format("Error during GetAccounts() : {0}", e));
                ConnectionState = NetSuiteConnectionState.ConnectionClosed;
                throw;
            }
        }

        public void LoadMetadata()
        {
            // With no adaptor or no metadata returned, the existing MetaData is left unchanged.
            var metadata = WebServiceAdaptor?.GetApplicationMetadata(LoginInfo.UserName, LoginInfo.Password);
            if (metadata == null)
            {
                return;
            }
            SetConnectionMetadata(metadata);
        }

        /// <summary>
        /// Reverse lookup from script id to label by linear scan; the first match wins and an empty
        /// string means no segment has that script id.
        /// </summary>
        internal string GetDimensionName(string dimUniqName)
        {
            foreach (var pair in GetCustomDimensionNamesAndUniqueNames())
            {
                if (pair.Value == dimUniqName)
                    return pair.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Store finger print to config
        /// </summary>
        internal void StoreFingerPrintInConfig()
        {
            // Saves the current fingerprint so HasFingerPrintMismatch can later compare against
            // it.
            Configuration["FingerPrint"] = FingerPrint;
        }
        internal void SetFingerPrint()
        {
            FingerPrint = GenerateFingerPrint();
        }

        /// <summary>
        /// The names are sorted before being joined with "~", so metadata order does not change the
        /// result; for example Account, Entity and Classification become
        /// Account~Classification~Entity.
        /// </summary>
        private string GenerateFingerPrint()
        {
            var dimensionNames = GetDimensionNames();
            if (dimensionNames == null)
                return string.Empty;
            else
                return string.Join("~", dimensionNames.Order());
        }


        /// <summary>
        /// Generates a Deep Copy of the current connection by:
        /// Creating a Deep Copy of the web service client
        /// Match the State with the Current Connection
        /// Open connection and application (if conditions are met)
        /// </summary>
        /// <returns></returns>
        public NetSuiteDataConnection DeepCopy()
        {
            // Starts from ShallowCopy, swaps in a deep copy of the adaptor and reopens the
            // application on the copy unless the login was cancelled or the source is closed.
            // Failures are only logged, and the copy is returned in whatever state it reached.
            var conn = ShallowCopy();
            try
            {
                conn.WebServiceAdaptor = WebServiceAdaptor.DeepCopy();
                conn.ConnectionState = ConnectionState;
                if (!LoginInfo.IsCancelledLoggingProcess && ConnectionState != NetSuiteConnectionState.ConnectionClosed)
                    conn.OpenApplication(false);
            }
            catch (Exception e)
            {
                Log.Error(string.Format("Could not establish connection to server: {0}", e));
            }

            return conn;
        }

        public NetSuiteDataConnection ShallowCopy()
        {
            // The copy shares the metadata cache and Mapper objects, takes the tree cache
            // contents, inherited settings through InjectFrom, this LoginInfo without the Clone
            // used by InjectNetSuitePropertiesFrom, and a new Logins list.
            var conn = _connectionFactory.Create();
            conn.WebServiceAdaptor = WebServiceAdaptor.ShallowCopy();
            conn._metaData = _metaData;
            conn.Mapper = Mapper;
            conn.ConnectionState = ConnectionState;
            conn.DimensionTreeCache.Inject(DimensionTreeCache);
            conn.InjectFrom(this);
            conn.SetLoginInfo(LoginInfo);
            conn.Logins = Logins.ToList();
            return conn;
        }

        /// <summary>
        /// Runs the same token, credentials and metadata sequence as OpenApplicationAsync but
        /// unconditionally and without a catch, so GetToken failures reach the caller; an account
        /// and role must already be set.
        /// </summary>
        public void SetWebServiceAdaptorCredentials()
        {
            GetToken(LoginInfo.UserName, LoginInfo.Password, LoginAccount.InternalId, Role.InternalId);

            WebServiceAdaptor.SetCredentials(Token, TokenSecret, LoginAccount.InternalId, Role.InternalId);

            ReloadMetadata();
        }

        private bool VerifyWebServiceClientConnection()
        {
            return WebServiceAdaptor != null && (WebServiceAdaptor.State == CommunicationState.Opened ||
                    WebServiceAdaptor.State == CommunicationState.Created);
        }

        public void ShowLoginDialog()
        {
            try
            {
                Log.Info("Show 'NetSuite Log In' Dialog");
                // The dialog is raised through the context's Invoke; the callback copies the
                // result into LoginInfo, marking the login cancelled when not confirmed, which
                // blocks later opens, OpenConnectionToServer and reopening in DeepCopy. User name
                // and password are copied even on cancel, and any exception is only logged.
                _context.Invoke(() =>
                {
                    var interactionRequest = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<NetSuiteLogInViewModel>>>("NetSuiteLogInDialog");
                    var loginConfirmation = new Confirmation<NetSuiteLogInViewModel>
                    {
                        Content = _netSuiteLogInViewModelFactory(this),
                        Title = Resources.NetSuiteLogInDialogTitle
                    };

                    interactionRequest.Raise(loginConfirmation, confirmation =>
                    {
                        LoginInfo.AreCredentialsValid = confirmation.Confirmed;
                        LoginInfo.IsCancelledLoggingProcess = !LoginInfo.AreCredentialsValid;
                        LoginInfo.UserName = confirmation.Content.UserName;
                        LoginInfo.Password = confirmation.Content.Password;
                    });
                });
            }
            catch (Exception ex)
            {
                Log.Error($"An exception occurred when getting NetSuite Login Credentials\n{ex}");
            }
        }

        private bool CouldApplicationBeOpen()
        {
            // False when the application is already open or the user cancelled the login dialog.
            return (ConnectionState != NetSuiteConnectionState.ApplicationOpen &&
                                //check in in-login process is closed
                                LoginInfo.IsCancelledLoggingProcess == false);
        }
        private void ChangeConnectionStateToOpen()
        {
            // Only promotes ConnectionClosed to ConnectionOpen; an already open connection is left
            // as it is, and no client is created here.
            if (ConnectionState != NetSuiteConnectionState.ConnectionClosed)
                return;
            ConnectionState = NetSuiteConnectionState.ConnectionOpen;
        }

        /// <summary>
        /// Reset any information that already exists before loading new meta data
        /// Load meta data
        /// </summary>
        public void ReloadMetadata()
        {
            // Trees are cleared before loading so none survive from old metadata. LoadMetadata
            // sets MetaData, whose setter builds a NetSuiteDataMapper, which the adaptor's factory
            // then replaces; mappings are regenerated only when the adaptor reports metadata.
            ClearAnyExistingDimensionTrees();
            LoadMetadata();
            Mapper = WebServiceAdaptor.NetSuiteMapperFactory();
            if (HasMetaData())
            {
                GenerateCustomDimensionMappings();
            }
        }
        /// <summary>
        /// Checks if the credentials finger print is not matching the finger print in the Saved doc
        /// </summary>
        /// <returns></returns>
        private bool HasFingerPrintMismatch()
        {
            // Compares the stored fingerprint with the current one ignoring case, and only when
            // fingerprint checking is on.
            return (IsCheckFingerPrint() &&
                    !string.Equals(Configuration.TryGetValue("FingerPrint"), FingerPrint, StringComparison.OrdinalIgnoreCase));
        }
        protected void ClearMetadata()
        {
            // Goes through the property so Mapper is set to null as well.
            MetaData = null;
        }
        private void ProcessOpenConnectionError(Exception e, string message, string logMessage)
        {
            // The short message is kept for display, the log message is logged with the full
            // exception, and the connection is closed.
            LastOpenConnectionError = message;
            Log.Error($"{logMessage} : {e}");
            ConnectionState = NetSuiteConnectionState.ConnectionClosed;
        }

        public NetSuiteMetadataCache MetaData
        {
            get { return _metaData; }
            set
            {
                _metaData = value;
                // Keeps Mapper in step with the metadata: null metadata gives a null Mapper,
                // anything else a new NetSuiteDataMapper over it.
                Mapper = _metaData == null ? null : new NetSuiteDataMapper(_metaData);
            }
        }
        protected void SetConnectionMetadata(object metadata)
        {
            // The as cast turns an object of any other type into null, which also clears Mapper.
            MetaData = metadata as NetSuiteMetadataCache;
        }
        
        public bool IsCheckFingerPrint()
        {
            return false;
        }


        internal RecordRef GetCustomDimensionItemType(string dimensionUniqueName)
        {
            // Needs Mapper, so metadata must be loaded first.
            return Mapper.GetCustomDimensionItemType(dimensionUniqueName);
        }
        /// <summary>
        /// Gets the trees for all the custom dimensions
        /// and return a dictionary
        /// </summary>
        internal Dictionary<string, IEnumerable<object>> GetCustomDimensionsHierarchy()
        {
            // Keyed by script id; each value is the tree for that custom segment, built or taken
            // from the tree cache through GetTree.
            return GetCustomDimensionNamesAndUniqueNames().Values.ToDictionary(dim => dim, dim => GetTree(NetSuiteDimensionType.CustomSegment, dim));
        }
        internal Dictionary<string, string> GetCustomDimensionNamesAndUniqueNames()
        {
            var dimNames = new Dictionary<string, string>();
            // Maps label to script id; MetaData must not be null, and two segments sharing a label
            // make Dictionary.Add throw ArgumentException.
            for (var i = 0; i < MetaData.CustomSegments.Count; i++)
            {
                dimNames.Add(MetaData.CustomSegments[i].Label, MetaData.CustomSegments[i].ScriptId);
            }
            return dimNames;
        }
        /// <summary>
        /// Gets the cache item of the path e.g. Connection\Account_FUll_Name\Parent1\Child3
        /// returns the account cache item
        /// based on the account hierarchy
        /// </summary>
        /// <param name="path"></param>
        /// <param name="accountHierarchy"></param>
        /// <returns></returns>
        internal CustomNetSuiteAccountCacheItem GetAccountCacheItemFromTree(string path, IEnumerable<object> accountHierarchy)
        {
            // Every element must be an account cache item or the cast throws; without metadata the
            // helper gets an empty account list.
            var accountHierarchyList = accountHierarchy.Cast<CustomNetSuiteAccountCacheItem>().ToList();
            return NetSuiteHelper.TryGetCustomAccountCacheItemFromTree(path, accountHierarchyList, HasMetaData() ? MetaData.Accounts : new List<NetSuiteMetadataCacheItem>());
        }
        /// <summary>
        /// Gets the cache item of the path e.g. Connection\Account_FUll_Name\Parent1\Child3
        /// returns the cache item of the whatever dimensionhierarchi provided
        /// based on the dimension hierarchy
        /// </summary>
        /// <param name="path"></param>
        /// <param name="dimensionHierarchy"></param>
        /// <returns></returns>
        internal CustomNetSuiteMetadataCacheItem GetMetaDataCacheItemFromTree(string path, IEnumerable<object> dimensionHierarchy, NetSuiteDimensionType type, string customDimensionUniqueName)
        {
            // Returns null when there is no metadata; otherwise the path is resolved against the
            // hierarchy and the flat cache items selected by type and unique name.
            CustomNetSuiteMetadataCacheItem metadataItem = null;
            var dimensionHierarchyList = dimensionHierarchy.Cast<CustomNetSuiteMetadataCacheItem>().ToList();

            if (HasMetaData())
            {
                var cacheItems = Mapper.GetCacheItems(type, customDimensionUniqueName).Cast<NetSuiteMetadataCacheItem>().ToList();
                var imageObject = Mapper.GetImageSource(type);
                metadataItem = NetSuiteHelper.TryGetCustomMetadataCacheItemFromTree(path, dimensionHierarchyList, cacheItems);
            }
            return metadataItem;
        }

        public void GenerateCustomDimensionMappings()
        {
            // Cleared first so segments that vanished from the new metadata lose their mapping.
            CustomDimensionMappings.Clear();
            foreach (var pair in GetCustomDimensionNamesAndUniqueNames())
            {
                CustomDimensionMappings.Add(pair.Key, pair.Value);
            }
        }
        public bool DoesConfigFingerPrintMatched(string otherFingerPrint)
        {
            return true;
        }
        /// <summary>
        /// Returns whether DataObject is valid by:
        /// Checking that the account path is set
        /// </summary>
        /// <param name="completeDataObject"></param>
        public bool DataObjectIsValid(IGenericDataObject completeDataObject)
        {
            bool validPrimaryDim = false;
            var dimNames = NetSuiteConstants.Instance.Dimensions.Select(NetSuiteConstants.GetPathName).ToArray();
            var columns = new[] { "ConnectionId" }.Concat(dimNames).ToArray();
            // Only the AccountPath entry decides the result: any non-empty value makes the object
            // valid.
            if (!string.IsNullOrEmpty(completeDataObject.Configuration["AccountPath"]))
            {
                validPrimaryDim = true;
            }
            return validPrimaryDim;
        }

        internal string GetFirstValidPathForItemByIdForCustomDimensions(int id, string customDimensionUniqueName)
        {
            // The custom dimension's members are cast to RecordRef and searched by id through the
            // helper.
            return NetSuiteHelper.GetFirstValidPathForItemById(id, Mapper.GetCustomDimensionMembers(customDimensionUniqueName).Cast<RecordRef>().ToList());
        }

        internal int GetCustomDimensionID(string dimensionUniqName)
        {
            return -1;
        }
        /// <summary>
        /// Generates the tree based on the type of dimension
        /// </summary>
        /// <param name="netsuiteDimensionType"></param>
        /// <returns>return a list of cache items/objects, which return the full hierarchi of the specified type of dimension</returns>
        internal IReadOnlyCollection<object> GenerateTree(NetSuiteDimensionType netsuiteDimensionType, string customDimensionUniqueName)
        {
            // Without metadata an empty read-only collection is returned; otherwise the mapper
            // supplies the cache items and image for the type, and TreeGenerator builds the
            // hierarchy.
            if (!HasMetaData())
                return Enumerable.Empty<object>().ToReadOnly();

            var cacheItems = Mapper.GetCacheItems(netsuiteDimensionType, customDimensionUniqueName);

            var imageObject = Mapper.GetImageSource(netsuiteDimensionType);
            return TreeGenerator.GenerateTree(netsuiteDimensionType, cacheItems, imageObject);
        }
        internal bool CheckMemberExists(NetSuiteDimensionType dimensionType, string findByLabel)
        {
            // Short-circuits to false when there is no metadata, so the adaptor is asked only when
            // metadata is present.
            return HasMetaData() && WebServiceAdaptor.IsMetadataItemExist(dimensionType, findByLabel);
        }

        internal List<CellTextInfo> GetCellTexts()
        {
            return new List<CellTextInfo>();
        }

        /// <summary>
        /// Injects the Meta data from the connection in parameter he current connection
        /// </summary>
        /// <param name="connection"></param>
        public void InjectMetadata(NetSuiteDataConnection connection)
        {
            // A null connection clears the metadata; otherwise the same cache object is shared,
            // and the setter builds a new mapper rather than reusing the source's.
            MetaData = connection == null ? null : connection.MetaData;
        }

        /// <summary>
        /// Null gives false and the same reference gives true; otherwise Name, UniqueId,
        /// ConnectionType and the account, role and three POV path entries must all match.
        /// </summary>
        public bool Equals(NetSuiteDataConnection other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            string[] keys = { "AccountName", "RoleName", "POV_Classification_Path", "POV_Department_Path", "POV_Location_Path" };
            return (Name == other.Name &&
                    UniqueId == other.UniqueId &&
                    ConnectionType == other.ConnectionType &&
                    AreConfigurationsEqual(Configuration, other.Configuration, keys));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NetSuiteDataConnection);
        }

        public override int GetHashCode()
        {
            // Uses only UniqueId and ConnectionType, both required to match in Equals, so equal
            // connections get equal hashes.
            return (UniqueId + ConnectionType).GetHashCode();
        }

        private static bool AreConfigurationsEqual(IDictionary<string, string> configuration1, IDictionary<string, string> configuration2, IEnumerable<string> keys)
        {
            // A missing entry counts as empty, so a connection without RoleName equals one whose
            // RoleName is "".
            return keys.All(key => (configuration1.TryGetValue(key) ?? string.Empty) == (configuration2.TryGetValue(key) ?? string.Empty));
        }

        /// <summary>
        /// Builds a root node named after the connection, then one child per standard dimension and
        /// one per custom segment, each filled from its tree. Mapper and MetaData must be loaded.
        /// Tree children are converted with the prefix ("netsuite", dimension type) and this
        /// UniqueId as extra info.
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            var node = new TaxonomyNodeSlim
            {
                DisplayLabel = Name,
                Id = $"netsuite_{Name}",
                IsAbstract = false,
                IsUsable = false,
                Type = "netsuite:Adaptor>TypeIsConnection"
            };

            foreach (var item in NetSuiteConstants.Instance.Dimensions)
            {
                // For an item such as Department the node gets Id netsuite_RA_DepartmentHeader and
                // Type netsuite:DepartmentHeader.
                var dimensionNode = new NetSuiteDimensionNodeSlim(this)
                {
                    DisplayLabel = Mapper.GetDisplayLabel(item),
                    Id = $"netsuite_{GetDimensionHeader(item)}",
                    IsAbstract = false,
                    IsUsable = false,
                    Type = $"netsuite:{GetDimensionType(item)}"
                };

                var dimType = Mapper.GetNetSuiteType(item);
                var dimUniqueName = Mapper.GetCustomDimensionUniqueName(item);
                if (dimType == NetSuiteDimensionType.CustomSegment)
                {
                    GetCustomDimensionNumber(dimUniqueName);
                }

                // Each tree child must implement IConvertToTaxonomyNodeSlim, or the direct cast
                // throws InvalidCastException.
                foreach (var child in GetTree(dimType,dimUniqueName))
                {
                    dimensionNode.Children.Add(
                        ((IConvertToTaxonomyNodeSlim)child).ToTaxonomyNodeSlim(
                        new KeyValuePair<string, string>("netsuite", GetDimensionType(item)),
                        UniqueId));
                }

                node.Children.Add(dimensionNode);
            }

            // Custom segments use their label for Id and Type and their script id to fetch the
            // tree. Each child's CustomMemberType is set from the segment Id parsed as an int,
            // which must be numeric, and all children share the CustomSegmentHeader prefix.
            foreach (var customSegment in MetaData.CustomSegments)
            {
                var dimensionNode = new NetSuiteDimensionNodeSlim(this)
                {
                    DisplayLabel = customSegment.Label,
                    Id = $"netsuite_{GetDimensionHeader(customSegment.Label)}",
                    IsAbstract = false,
                    IsUsable = false,
                    Type = $"netsuite:{GetDimensionType(customSegment.Label)}"
                };

                foreach (var child in GetTree(NetSuiteDimensionType.CustomSegment,customSegment.ScriptId))
                {
                    (child as CustomNetSuiteMetadataCacheItem).CustomMemberType = int.Parse(customSegment.Id);
                    dimensionNode.Children.Add(
                        ((IConvertToTaxonomyNodeSlim)child).ToTaxonomyNodeSlim(
                            new KeyValuePair<string, string>("netsuite", GetDimensionType("CustomSegment")),
                            UniqueId));
                }

                node.Children.Add(dimensionNode);
            }

            return node;
        }

        private int GetCustomDimensionNumber(string customDimensionUniqName)
        {
            // Drops the first six characters and parses the rest as an int, so "abcdef12" gives
            // 12; a name of fewer than six characters or a non-numeric remainder throws.
            return int.Parse(customDimensionUniqName.Substring(6, customDimensionUniqName.Length-6));
        }

        private string GetDimensionType(string dimensionsName)
        {
            return dimensionsName + "Header";
        }
        private string GetDimensionHeader(string dimensionsName)
        {
            return "RA_" + dimensionsName + "Header";
        }

        internal bool CheckConnectionEquals(NetSuiteDataConnection other)
        {
            // Compares only the AccountName and RoleName entries, unlike Equals, which also checks
            // name, id, type and the POV paths; a null other gives false.
            var equals = false;
            if (other != null)
            {
                string[] keys = { "AccountName", "RoleName" };
                equals = keys.All(name => other.Configuration[name] == Configuration[name]);
            }

            return equals;
        }
    }
}
