/*
 * Holds the clusters of one connection, keyed by name, and builds each one with the shared
 * connection. Adding a cluster name twice throws ArgumentException from Dictionary.Add.
 */
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124Metadata
    {
        #region Private Fields

        private readonly Hfm11124ConnectionProxy _connection;
        private readonly IDictionary<string, Hfm11124Cluster> _clusters = new Dictionary<string, Hfm11124Cluster>();

        #endregion

        public IEnumerable<string> ClusterNames => _clusters.Keys;

        public Hfm11124Metadata(Hfm11124ConnectionProxy connection)
        {
            _connection = connection;
        }

        public void AddCluster(string clusterName)
        {
            _clusters.Add(clusterName, new Hfm11124Cluster(_connection, clusterName));
        }

        public Hfm11124Cluster this[string clusterName] => _clusters.TryGetValue(clusterName);
    }
}
