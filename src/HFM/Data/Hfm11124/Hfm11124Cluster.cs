/*
 * Holds the applications of one cluster, keyed by name, and builds each one with the shared
 * connection and this cluster's name. AddApplication uses Dictionary.Add, so adding an application
 * name twice throws ArgumentException.
 */
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124Cluster
    {
        #region Private Fields

        private readonly Hfm11124ConnectionProxy _connection;
        private readonly string _clusterName;
        private readonly IDictionary<string, Hfm11124Application> _applications = new Dictionary<string, Hfm11124Application>();

        #endregion

        public IEnumerable<string> ApplicationNames => _applications.Keys;
        
        public Hfm11124Cluster(Hfm11124ConnectionProxy connection, string clusterName)
        {
            _connection = connection;
            _clusterName = clusterName;
        }

        public void AddApplication(string applicationName)
        {
            var application = new Hfm11124Application(_connection, _clusterName, applicationName);

            _applications.Add(applicationName, application);
        }

        #region Public Indexers

        /// <summary>
        /// Lookup goes through the TryGetValue extension from Common.Extensions.
        /// </summary>
        public Hfm11124Application this[string applicationName] => _applications.TryGetValue(applicationName);

        #endregion
    }
}
