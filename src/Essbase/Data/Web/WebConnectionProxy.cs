/*
 * Wraps three SOAP service clients (query, datasource and admin) in one connection object. It runs
 * queries and MaxL commands, lists objects, and answers server, application and database name
 * lookups through a metadata cache built on first use. The constructor creates all three clients
 * up front, and they share one authorization behavior that carries the user name and password.
 * Initialize then checks those credentials, either by reading server names or by pinging the admin
 * service. Commands made by CreateCommand call back into Execute. State only records Open or
 * Closed and never touches the clients, which Dispose closes.
 */
namespace Essbase.Data.Web
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using ConfigureParameters;
    using Common;
    using Common.Collections;
    using Common.Extensions;
    using EssbaseAdminService;
    using EssbaseDatasourceService;
    using EssbaseQueryService;
    using Exceptions;
    using Interfaces;
    using Internal;
    using log4net;
    using Properties;
    using Uri = EssbaseAdminService.Uri;
    using UriType = EssbaseDatasourceService.UriType;
    using EnsureThat;

    internal sealed class WebConnectionProxy : WebProxyBase, IEssbaseConnection, IDisposable
    {
        private const string QueryServiceBindingName = "IQueryServiceSoapHttp";
        private const string DatasourceServiceBindingName = "IDatasourceServiceSoapHttp";
        private const string AdminServiceBindingName = "IAdminServiceSoapHttp";

        private static readonly ILog Log = LogManager.GetLogger(typeof(WebConnectionProxy));

        private readonly string _url;
        private readonly string _userName;
        private readonly string _password;
        private readonly IEssbaseConfigurationProvider _configurationProvider;
        private readonly QueryServiceClient _queryServiceClient;
        private readonly DatasourceServiceClient _datasourceServiceClient;
        private readonly AdminServiceClient _adminServiceClient;
        /// <summary>
        /// Null until a credential check finishes. It becomes true after a successful check and
        /// false after an authentication failure. It stays null when the ping times out.
        /// </summary>
        private bool? _hasValidCredentials;
        /// <summary>
        /// Can be null or blank. GetApplicationNames overwrites it, and both the fallback cache and
        /// the admin ping read it.
        /// </summary>
        private string _server;
        private IEssbaseMetadataCache _metadataCache;

        public WebConnectionProxy(
            string url,
            string server,
            string userName,
            string password,
            IEssbaseConfigurationProvider configurationProvider)
        {
            EnsureThat.Ensure.That(url, nameof(url)).IsNotNullOrWhiteSpace();
            EnsureThat.Ensure.That(userName, nameof(userName)).IsNotNullOrWhiteSpace();
            // Only null is rejected here, so an empty password is accepted, unlike the user name.
            EnsureThat.Ensure.That(password, nameof(password)).IsNotNull();
            EnsureThat.Ensure.That(configurationProvider, nameof(configurationProvider)).IsNotNull();

            // This one behavior instance is attached to all three clients, so every service call
            // sends the same credentials.
            var authorizeBehavior = new AuthorizeBehavior(new Credentials(userName, password));

            _queryServiceClient = InitializeQueryService(url, authorizeBehavior, configurationProvider);
            _datasourceServiceClient = InitializeDatasourceService(url, authorizeBehavior, configurationProvider);
            _adminServiceClient = InitializeAdminService(url, authorizeBehavior, configurationProvider);

            _url = url;
            _server = server;
            _userName = userName;
            _password = password;
            _configurationProvider = configurationProvider;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEssbaseMetadataCache MetadataCache => _metadataCache ?? (_metadataCache = CreateMetadataCache());

        public ConnectionState State { get; private set; }

        /// <summary>
        /// Only this exact user name and password pair lets PingServer reuse an earlier check
        /// result on the same instance.
        /// </summary>
        private bool IsPingTestConnection =>
            _userName == EssbaseDataConstants.PingUserName && _password == EssbaseDataConstants.PingPassword;

        public void Initialize()
        {
            PingServer();
        }

        public void Close(bool endSession)
        {
            State = ConnectionState.Closed;
        }

        public void Open()
        {
            State = ConnectionState.Open;
        }

        public void RefreshMetadata()
        {
            // If no cache exists yet, this access builds one first, so a refresh on a fresh
            // connection runs a full build before clearing.
            MetadataCache.Clear();
        }

        public IEssbaseCommand CreateCommand(string server, string cubeName, string query)
        {
            EnsureThat.Ensure.That(server, nameof(server)).IsNotNullOrWhiteSpace();
            EnsureThat.Ensure.That(cubeName, nameof(cubeName)).IsNotNullOrWhiteSpace();
            EnsureThat.Ensure.That(query, nameof(query)).IsNotNullOrWhiteSpace();

            // The first two dot-separated segments become the second and third WebUri arguments.
            // For example, "Sample.Basic" gives "Sample" and "Basic", and any further segments are
            // ignored.
            var parts = cubeName.Split('.');
            var cubeUri = new WebUri(server, parts[0], parts[1]);
            return new WebCommandProxy(this, cubeUri, query);
        }

        public IReadOnlyCollection<string> GetServerNames() => MetadataCache?.GetServerNames() ?? CollectionEx.Empty<string>();

        public IReadOnlyCollection<string> GetApplicationNames(string server)
        {
            // A different server drops the cache, so the next access rebuilds it against the new
            // _server, which the fallback cache needs.
            if (!Equals(_server, server))
            {
                _metadataCache = null;
                _server = server;
            }


            return MetadataCache.GetApplicationNames(server);
        }

        public IReadOnlyCollection<string> GetDatabaseNames(string server, string application)
        {
            // When no cache could be built, this returns an empty collection instead of null.
            return MetadataCache?.GetCubeNames(server, application) ?? CollectionEx.Empty<string>();
        }

        public IEssbaseCube TryGetCube(string server, string fullCubeName)
        {
            return MetadataCache?.TryGetCube(server, fullCubeName);
        }

        public IEssbaseConnection Clone()
        {
            // The clone gets new service clients built from the stored settings but shares the
            // same cache instance, so RefreshMetadata on either one clears both. The credential
            // check result and State are not copied.
            return new WebConnectionProxy(_url, _server, _userName, _password, _configurationProvider) { _metadataCache = _metadataCache };
        }

        public Result Execute(Query query)
        {
            EnsureThat.Ensure.That(query, nameof(query)).IsNotNull();

            // Every command from CreateCommand arrives here, so all queries go through this one
            // query client.
            return HandleExceptions(() => _queryServiceClient.execute(query));
        }

        public IReadOnlyList<EssbaseMember> Query(WebUri uri, queryMemberOptions options)
        {
            EnsureThat.Ensure.That(uri, nameof(uri)).IsNotNull();
            EnsureThat.Ensure.That(options, nameof(options)).IsNotNull();

            return HandleExceptions(() => _queryServiceClient.queryMember(uri, options));
        }

        public EssbasePerformResult Perform(string maxLCommand)
        {
            Log.Info($"Started execution '{maxLCommand}' MaxL command");
            // The MaxL text is logged before and after the admin call, so a start entry with no
            // finish entry marks the command that did not complete.
            var performResult = HandleExceptions(() => new EssbasePerformResult(_adminServiceClient.perform(maxLCommand)));
            Log.Info($"Finished execution '{maxLCommand}' MaxL command");
            return performResult;
        }

        public IReadOnlyCollection<BaseObject> ListObjects(UriType type, WebUri uri)
        {
            return HandleExceptions(() => _datasourceServiceClient.list(type, uri));
        }

        public void Dispose()
        {
            // Closes all three clients built in the constructor.
            _adminServiceClient.Close();
            _datasourceServiceClient.Close();
            _queryServiceClient.Close();
        }

        private IEssbaseMetadataCache CreateMetadataCache()
        {
            try
            {
                var hybridMetadataCache = new HybridMetadataCache(this, _configurationProvider);
                // Build runs immediately, so service failures show up in this method rather than
                // during later lookups.
                hybridMetadataCache.Build();
                return hybridMetadataCache;
            }
            catch (EssbaseAuthenticationException)
            {
                // Authentication failures are rethrown so bad credentials are reported, not hidden
                // behind the fallback cache.
                throw;
            }
            catch (Exception e)
            {
                Log.Error($"An error occurred during building {nameof(HybridMetadataCache)}. It's possible that MaxL commands is not supported. {e}");

                // The fallback cache needs a server name. Returning null leaves MetadataCache
                // null, and the name lookups then give empty results.
                if (string.IsNullOrWhiteSpace(_server))
                {
                    Log.Error($"{nameof(DatasourceMetadataCache)} can't be used, because server is unknown.");
                    return null;
                }

                Log.Info($"{nameof(DatasourceMetadataCache)} will be used instead.");

                return new DatasourceMetadataCache(this, _server, _configurationProvider);
            }
        }

        private static QueryServiceClient InitializeQueryService(
            string url,
            IEndpointBehavior authorizeBehavior,
            IEssbaseConfigurationProvider configurationProvider)
        {
            var queryServiceBinding = CreateBinding(
                QueryServiceBindingName,
                url,
                configurationProvider.QueryServiceTimeout);

            // Plain concatenation with no separator added: the configured service path is appended
            // directly to the base url.
            var queryServiceEndpoint = new EndpointAddress(url + CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.QueryServiceUrl);

            var queryServiceClient = new QueryServiceClient(queryServiceBinding, queryServiceEndpoint);

            // The authorization behavior is added before the client's first call.
            queryServiceClient
                .Endpoint
                .EndpointBehaviors
                .Add(authorizeBehavior);

            return queryServiceClient;
        }

        private static DatasourceServiceClient InitializeDatasourceService(
            string url,
            IEndpointBehavior authorizeBehavior,
            IEssbaseConfigurationProvider configurationProvider)
        {
            var datasourceServiceBinding = CreateBinding(
                DatasourceServiceBindingName,
                url,
                configurationProvider.DatasourceServiceTimeout);

            var datasourceServiceEndpoint = new EndpointAddress(url + CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.DatasourceServiceUrl);

            var datasourceServiceClient = new DatasourceServiceClient(datasourceServiceBinding, datasourceServiceEndpoint);

            datasourceServiceClient
                .Endpoint
                .EndpointBehaviors
                .Add(authorizeBehavior);

            return datasourceServiceClient;
        }

        private static AdminServiceClient InitializeAdminService(
            string url,
            IEndpointBehavior authorizeBehavior,
            IEssbaseConfigurationProvider configurationProvider)
        {
            var adminServiceBinding = CreateBinding(
                AdminServiceBindingName,
                url,
                configurationProvider.AdminServiceTimeout);

            var adminServiceEndpoint = new EndpointAddress(url + CustomAppSettingsSectionBase<EssbaseAppSettings>.Current.AdminServiceUrl);

            var adminServiceClient = new AdminServiceClient(adminServiceBinding, adminServiceEndpoint);

            adminServiceClient
                .Endpoint
                .EndpointBehaviors
                .Add(authorizeBehavior);

            return adminServiceClient;
        }

        private static Binding CreateBinding(string name, string url, TimeSpan timeout)
        {
            // The named binding uses the same timeout for sending and receiving.
            var binding = new BasicHttpBinding(name)
            {
                ReceiveTimeout = timeout,
                SendTimeout = timeout
            };

            if (url.StartsWith("https:"))
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            }

            return binding;
        }

        private void PingServer()
        {
            // Skips the network only for the ping credentials, and only after an earlier check on
            // this same instance. False throws at once without a call.
            if (IsPingTestConnection && _hasValidCredentials != null)
            {
                if (_hasValidCredentials == true)
                    return;

                throw new EssbaseAuthenticationException(Resources.EssbaseLogInInvalidCredentialsError);
            }

            try
            {
                // With no known server, a non-empty server list from the metadata cache counts as
                // proof. Otherwise control falls through to the admin ping with whatever _server
                // holds.
                if (string.IsNullOrWhiteSpace(_server))
                {
                    var servers = MetadataCache?.GetServerNames();

                    if (servers != null && servers.IsNotEmpty())
                    {
                        _hasValidCredentials = true;
                        return;
                    }
                }

                HandleExceptions(() => _adminServiceClient.ping(new WebUri(_server)));
                _hasValidCredentials = true;
            }
            catch (EssbaseAuthenticationException exception)
            {
                Log.Info($"Service is checked via {nameof(EssbaseAuthenticationException)}: {exception}");
                // Recording false makes a later Initialize with the ping credentials throw
                // immediately.
                _hasValidCredentials = false;
                throw;
            }
            catch (EssbaseErrorResponseException exception)
            {
                Log.Error($"Error during server ping: {exception}");

                // A timeout is logged and swallowed, so Initialize returns normally and
                // _hasValidCredentials stays null, which means the next check pings again.
                if (exception.InnerException is TimeoutException)
                {
                    Log.Error("Timeout during server ping. It may be because Admin Service is not responding.");
                    return;
                }

                throw;
            }
        }
    }
}
