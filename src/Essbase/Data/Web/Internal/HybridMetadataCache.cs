/*
 * Provides a metadata cache that hands every operation to a MaxlMetadataCache built from the same
 * connection and configuration. Only TryGetCube adds behavior: if the MaxL lookup throws, the
 * error is logged and the cube is looked up through the datasource service instead. Build, Clear
 * and the name listings have no fallback, so their exceptions reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Essbase.ConfigureParameters;
using Essbase.Data.Interfaces;
using EnsureThat;
using log4net;

namespace Essbase.Data.Web.Internal
{
    internal sealed class HybridMetadataCache : IEssbaseMetadataCache
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WebConnectionProxy));

        private readonly WebConnectionProxy _connection;
        private readonly IEssbaseConfigurationProvider _configurationProvider;
        private readonly MaxlMetadataCache _maxlMetadataCache;

        public HybridMetadataCache(WebConnectionProxy connection, IEssbaseConfigurationProvider configurationProvider)
        {
            _connection = connection;
            _configurationProvider = configurationProvider;
            Ensure.That(connection, nameof(connection)).IsNotNull();

            _maxlMetadataCache = new MaxlMetadataCache(connection, configurationProvider);
        }

        public void Build()
        {
            _maxlMetadataCache.Build();
        }

        public IReadOnlyCollection<string> GetServerNames()
        {
            return _maxlMetadataCache.GetServerNames();
        }

        public IReadOnlyCollection<string> GetApplicationNames(string server)
        {
            return _maxlMetadataCache.GetApplicationNames(server);
        }

        public IReadOnlyCollection<string> GetCubeNames(string server, string application)
        {
            return _maxlMetadataCache.GetCubeNames(server, application);
        }

        public void Clear()
        {
            _maxlMetadataCache.Clear();
        }

        public IEssbaseCube TryGetCube(string server, string fullCubeName)
        {
            try
            {
                return _maxlMetadataCache.TryGetCube(server, fullCubeName);
            }
            catch (System.Exception exception)
            {
                Log.Error($"Essbase error during {nameof(TryGetCube)} via MaxL: {exception}");
                var cubeInfo = CubeInfo.Parse(fullCubeName);
                // A new DatasourceMetadataCache is created on each failure, and only its uncached
                // listing methods are used, so no tree is built. The application list is checked
                // first; then that application's cubes are listed and the first one whose database
                // name matches is returned, or null when either the application or the cube is
                // absent.
                var datasourceCache = new DatasourceMetadataCache(_connection, server, _configurationProvider);
                return datasourceCache.GetApplicationNames().Contains(cubeInfo.Application)
                    ? datasourceCache.GetCubes(cubeInfo.Application).FirstOrDefault(c => c.DatabaseName == cubeInfo.Database)
                    : null;
            }
        }
    }
}
