/*
 * Adapts an ADOMD.NET connection to the Essbase connection interface by building a connection
 * string from an endpoint and credentials. It offers open, close, command creation and cube
 * browsing. Application and database lists come from splitting each cube name with CubeInfo.Parse.
 * Every serverName argument is ignored, and one fixed server name is reported. Clone builds a new
 * connection from the stored endpoint and credentials.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.Extensions;
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal sealed class AdomdConnectionProxy : AdomdProxyBase, IEssbaseConnection
    {
        private const string DataProviderInfo = "Provider=MSOLAP;Data Source=";
        private const string XmlaPath = "/aps/XMLA";
        private const string LogInInfo = "; User Id={0};Password={1};";

        private readonly string _endpoint;
        private readonly string _userName;
        private readonly string _password;

        public AdomdConnectionProxy(string endpoint, string userName, string password)
        {
            Ensure.That(endpoint, nameof(endpoint)).IsNotNullOrWhiteSpace();
            Ensure.That(userName, nameof(userName)).IsNotNullOrWhiteSpace();
            Ensure.That(password, nameof(password)).IsNotNull();

            _endpoint = endpoint;
            _userName = userName;
            _password = password;

            // Only the endpoint is trimmed; user name and password go in as given. For example,
            // endpoint "  srv  " gives "Provider=MSOLAP;Data Source=srv/aps/XMLA; User
            // Id=u;Password=p;".
            string connectionString = DataProviderInfo + endpoint.Trim() + XmlaPath +
                                      string.Format(LogInInfo, userName, password);

            Instance = new AdomdConnection(connectionString);
        }

        public AdomdConnection Instance { get; }

        /// <summary>
        /// Each access re-enumerates Instance.Cubes and builds new proxies, so repeated reads
        /// repeat the work.
        /// </summary>
        private IReadOnlyCollection<IEssbaseCube> Cubes => HandleExceptions(() => Instance.Cubes.Cast<CubeDef>()
            .Select(c => new AdomdCubeDefProxy(c)).ToList());

        public ConnectionState State => Instance.State;

        public void Open()
        {
            HandleExceptions(() => Instance.Open());
        }

        public void Close(bool endSession)
        {
            HandleExceptions(() => Instance.Close(endSession));
        }

        public void Dispose()
        {
            // Unlike Close, Dispose skips HandleExceptions, so a provider error escapes unwrapped.
            // The factory catches and logs such errors at shutdown.
            Instance.Close(true);
        }

        public void RefreshMetadata()
        {
            HandleExceptions(() => Instance.RefreshMetadata());
        }

        public IEssbaseCommand CreateCommand(string serverName, string applicationName, string query)
        {
            return HandleExceptions(() => new AdomdCommandProxy(this, query));
        }

        public IReadOnlyCollection<string> GetServerNames()
        {
            // The same single name is returned whatever the endpoint.
            return EssbaseDataConstants.DefaultServerName
                .Yield()
                .ToReadOnly();
        }

        public IReadOnlyCollection<string> GetApplicationNames(string serverName)
        {
            // Each cube name is parsed and its application part is kept. Running Order before
            // Distinct removes duplicates while keeping that ordering.
            return Cubes.Select(c => CubeInfo.Parse(c.Name))
                .Select(ci => ci.Application)
                .Order()
                .Distinct()
                .ToReadOnly();
        }

        public IEssbaseCube TryGetCube(string serverName, string fullCubeName)
        {
            // Uses case-sensitive ordinal string equality on the full cube name and returns null
            // when nothing matches.
            return Cubes.FirstOrDefault(c => c.Name == fullCubeName);
        }

        public IEssbaseConnection Clone()
        {
            AdomdConnectionProxy proxy = new AdomdConnectionProxy(_endpoint, _userName, _password);
            // The clone is a separate connection, opened only if this one is currently open.
            if (Instance.State == ConnectionState.Open)
            {
                proxy.Open();
            }

            return proxy;
        }

        public IReadOnlyCollection<string> GetDatabaseNames(string serverName, string application)
        {
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();

            // Keeps cubes whose parsed application equals the argument exactly and returns their
            // database parts without removing duplicates.
            return Cubes.Select(c => CubeInfo.Parse(c.Name))
                .Where(ci => ci.Application == application)
                .Select(ci => ci.Database)
                .Order()
                .ToReadOnly();
        }
    }
}
