/*
 * Builds a metadata cache for one server by asking the datasource service for the server's
 * applications and then for the cubes of each. The tree is built lazily on first read, or eagerly
 * by Build, and kept until Clear drops it, after which the next read lists everything again. The
 * interface methods ignore their server arguments, and every lookup goes to the server given at
 * construction. The public GetApplicationNames and GetCubes overloads query the connection
 * directly on each call and do not use the cache.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.Extensions;
using Essbase.Data.Interfaces;
using Essbase.Data.Web.Internal.Metadata;
using Essbase.EssbaseDatasourceService;
using EnsureThat;

namespace Essbase.Data.Web.Internal
{
    internal sealed class DatasourceMetadataCache : IEssbaseMetadataCache
    {
        private readonly WebConnectionProxy _connection;
        private readonly string _server;
        private readonly ConfigureParameters.IEssbaseConfigurationProvider _configurationProvider;
        private ServerMetadata _cache;

        public DatasourceMetadataCache(WebConnectionProxy connection, string server, ConfigureParameters.IEssbaseConfigurationProvider configurationProvider)
        {
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(server, nameof(server)).IsNotNullOrWhiteSpace();

            _connection = connection;
            _server = server;
            _configurationProvider = configurationProvider;
        }

        /// <summary>
        /// Lazy accessor: the first read after construction or after Clear builds the tree, and
        /// later reads reuse it.
        /// </summary>
        private ServerMetadata Cache => _cache ?? (_cache = GetMetadata());

        public void Build()
        {
            if (_cache == null)
                _cache = GetMetadata();
        }

        public IReadOnlyCollection<string> GetServerNames()
        {
            // Always a one-element collection holding the configured server.
            return _server.Yield().ToReadOnly();
        }

        public IReadOnlyCollection<string> GetApplicationNames(string _)
        {
            return Cache.ApplicationNames;
        }

        public IReadOnlyCollection<string> GetCubeNames(string _, string application)
        {
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();

            // An unknown application gives a null entry, which maps to an empty collection instead
            // of an exception.
            var cubeNames = Cache[application]?.CubesNames;
            return cubeNames ?? CollectionEx.Empty<string>();
        }

        public void Clear()
        {
            _cache = null;
        }

        public IEssbaseCube TryGetCube(string _, string fullCubeName)
        {
            Ensure.That(fullCubeName, nameof(fullCubeName)).IsNotNullOrWhiteSpace();

            // The full name is split into an application and a database, and if either level is
            // unknown the result is null.
            var cubeInfo = CubeInfo.Parse(fullCubeName);
            return Cache[cubeInfo.Application]?[cubeInfo.Database];
        }

        private ServerMetadata GetMetadata()
        {
            var serverCache = new ServerMetadata();

            foreach (var application in GetApplicationNames())
            {
                var applicationCache = serverCache.AddApplication(application);
                foreach (var cube in GetCubes(application))
                    applicationCache.AddCube(cube);
            }

            return serverCache;
        }

        public IEnumerable<string> GetApplicationNames()
        {
            var applicationObjects = _connection.ListObjects(UriType.application, new WebUri(_server));
            // Each listed object's name is taken from the last element of its urid path, and a
            // null listing becomes an empty sequence.
            return applicationObjects?.Select(r => r.uri.urid.Last().name) ?? Enumerable.Empty<string>();
        }

        public IEnumerable<WebCubeProxy> GetCubes(string application)
        {
            var cubeObjects = _connection.ListObjects(UriType.cube, new WebUri(_server, application));
            return cubeObjects?.Select(c => new WebCubeProxy(c.uri, _connection, _configurationProvider)) ?? Enumerable.Empty<WebCubeProxy>();
        }
    }
}
