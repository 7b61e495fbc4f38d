/*
 * Builds the tree of clusters and applications lazily, the first time Cache is read. It fetches
 * the cluster names in one call, then makes one application-name call for each cluster. The
 * finished tree is kept for the object's lifetime and is never refreshed. If loading throws, the
 * field stays null and the next read tries again.
 */
using EnsureThat;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124MetadataCache
    {
        #region Private Fields

        private readonly Hfm11124ConnectionProxy _connection;
        private Hfm11124Metadata _cache;

        #endregion

        public Hfm11124Metadata Cache => _cache ?? (_cache = LoadCache());

        public Hfm11124MetadataCache(Hfm11124ConnectionProxy connection)
        {
            Ensure.That(connection, nameof(connection)).IsNotNull();

            _connection = connection;
        }

        #region Private Methods

        private Hfm11124Metadata LoadCache()
        {
            var metadata = new Hfm11124Metadata(_connection);

            LoadClusters(metadata);
            // Clusters are loaded first because LoadApplications enumerates the cluster names they
            // add.
            LoadApplications(metadata);

            return metadata;
        }

        private void LoadClusters(Hfm11124Metadata cache)
        {
            var clusterNames = _connection.GetClusterNames();

            foreach (var clusterName in clusterNames)
            {
                cache.AddCluster(clusterName);
            }
        }

        private void LoadApplications(Hfm11124Metadata cache)
        {
            foreach (var name in cache.ClusterNames)
            {
                // Each name comes from ClusterNames, so this lookup finds a cluster that was just
                // added.
                var cluster = cache[name];

                var applicationNames = _connection.GetApplicationNames(name);

                foreach (var applicationName in applicationNames)
                {
                    cluster.AddApplication(applicationName);
                }
            }
        }

        #endregion
    }
}
