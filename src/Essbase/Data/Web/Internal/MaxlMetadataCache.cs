/*
 * Builds a metadata cache covering every server reachable through the connection, filled from two
 * MaxL statements instead of one listing per object. The server, application and cube tree is
 * built lazily on first read or by Build, and kept until Clear discards it. Lookups walk the tree
 * one level at a time and turn a missing level into an empty collection or null. Each cube it
 * creates is a proxy built from a server, an application and a database name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Collections;
using Essbase.ConfigureParameters;
using Essbase.Data.Interfaces;
using Essbase.Data.Web.Internal.Metadata;
using EnsureThat;
using log4net;

namespace Essbase.Data.Web.Internal
{
    internal sealed class MaxlMetadataCache : IEssbaseMetadataCache
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WebConnectionProxy));

        private readonly WebConnectionProxy _connection;
        private readonly IEssbaseConfigurationProvider _configurationProvider;
        private EssbaseMetadata _cache;

        public MaxlMetadataCache(WebConnectionProxy connection, IEssbaseConfigurationProvider configurationProvider)
        {
            Ensure.That(connection, nameof(connection)).IsNotNull();

            _connection = connection;
            _configurationProvider = configurationProvider;
        }

        /// <summary>
        /// Lazy accessor: the first read after construction or after Clear runs both MaxL
        /// statements, and later reads reuse the tree.
        /// </summary>
        private EssbaseMetadata Cache => _cache ?? (_cache = GetMetadata());

        public void Build()
        {
            if (_cache == null)
                _cache = GetMetadata();
        }

        public IReadOnlyCollection<string> GetServerNames()
        {
            return Cache.ServerNames;
        }

        public IReadOnlyCollection<string> GetApplicationNames(string server)
        {
            Ensure.That(server, nameof(server)).IsNotNullOrWhiteSpace();

            // An unknown server gives null, which becomes an empty collection.
            var applicationNames = Cache[server]?.ApplicationNames;
            return applicationNames ?? CollectionEx.Empty<string>();
        }

        public IReadOnlyCollection<string> GetCubeNames(string server, string application)
        {
            Ensure.That(server, nameof(server)).IsNotNullOrWhiteSpace();
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();

            var cubesNames = Cache[server]?[application]?.CubesNames;
            return cubesNames ?? CollectionEx.Empty<string>();
        }

        public void Clear()
        {
            _cache = null;
        }

        public IEssbaseCube TryGetCube(string server, string fullCubeName)
        {
            Ensure.That(server, nameof(server)).IsNotNullOrWhiteSpace();
            Ensure.That(fullCubeName, nameof(fullCubeName)).IsNotNullOrWhiteSpace();

            var cubeInfo = CubeInfo.Parse(fullCubeName);
            // The server, the application or the database may each be missing, and any miss
            // short-circuits to null.
            return Cache[server]?[cubeInfo.Application]?[cubeInfo.Database];
        }

        private EssbaseMetadata GetMetadata()
        {
            Log.Info("Started loading metadata without dimensions");

            // Each application row carries its server, its name and its database count, while the
            // database listing is one flat column.
            var applicationResult = _connection.Perform("display application");
            var serversNames = applicationResult.Select("server").ToList();
            var applicationNames = applicationResult.Select("application").ToList();
            var databasesCounts = applicationResult.Select("number_of_databases").ToList();
            var databaseNames = _connection.Perform("display database").Select("database").ToList();

            var cache = new EssbaseMetadata();
            // Walks the flat database list in step with the application rows, relying on the same
            // order in both: with applications A (2 databases) then B (1) and databases d1, d2,
            // d3, A gets d1 and d2, and B gets d3.
            int databaseNamesIndex = 0;
            for (int i = 0; i < serversNames.Count; i++)
            {
                var server = serversNames[i];
                // Rows for the same server share one server entry; the indexer returns null for a
                // server not seen yet, and that server is then added.
                var serverCache = cache[server];
                if (serverCache == null)
                    serverCache = cache.AddServer(server);

                var application = applicationNames[i];
                var applicationCache = serverCache.AddApplication(application);

                // The count arrives as text and is parsed with the invariant culture, so the
                // result does not depend on the machine's locale.
                decimal databasesCount = decimal.Parse(databasesCounts[i], CultureInfo.InvariantCulture);
                for (int j = 0; j < databasesCount; j++)
                {
                    var cube = CreateCube(server, application, databaseNames[databaseNamesIndex++]);
                    applicationCache.AddCube(cube);
                }
            }

            Log.Info("Finished loading metadata without dimensions");

            return cache;
        }

        private WebCubeProxy CreateCube(string server, string application, string database)
        {
            return new WebCubeProxy(new WebUri(server, application, database), _connection, _configurationProvider);
        }
    }
}
