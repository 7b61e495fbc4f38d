/*
 * Implements IHfmWebServiceClientProxy for the 11124 service by delegating to a connection proxy
 * and keeping track of the application opened last. Open connects, and OpenApplication stores
 * credentials on the connection and opens an application found through the connection's metadata
 * cache. Cell queries then go to that application. Close and CloseApplication release these, and
 * Credentials and State pass straight through to the connection.
 */
using Polly.Registry;
using System.Linq;
using System.ServiceModel;
using HFM.Data.Interfaces;
using System.Collections.Generic;
using HFM.Data.Hfm11124;
using Common.Extensions;
using HFM.Data;
using Common.Helpers;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124WebServiceClientProxy : IHfmWebServiceClientProxy
    {
        private readonly Hfm11124ConnectionProxy _connection;
        private Hfm11124Application _currentApplication;


        public Hfm11124WebServiceClientProxy(
            string endpoint,
            IReadOnlyPolicyRegistry<string> policyRegistry)
        {
            _connection = new Hfm11124ConnectionProxy(endpoint, policyRegistry);
        }



        public bool NeedCredetialsForCluster
        { get; } = true;



        public IReadOnlyCollection<string> GetClusterNames()
        {
            return _connection.GetClusterNames();
        }

        public IReadOnlyCollection<string> GetApplicationNames(string clusterName)
        {
            // A cluster for which the cache returns null gives an empty list instead of null.
            return _connection.Metadata.Cache[clusterName]?.ApplicationNames.ToList() ?? new List<string>();
        }


        /// <summary>
        /// Credentials are set before the lookup, and the method returns true whenever no exception
        /// is thrown.
        /// </summary>
        public bool OpenApplication(string domain, string user, string password, string cluster, string application)
        {
            Credentials = new Credentials(user, password);

            _currentApplication = _connection.Metadata.Cache[cluster][application];
            _currentApplication.Open();

            return true;
        }

        public void CloseApplication()
        {
            _currentApplication?.Close();
        }

        public IHfmApplicationMetadataCache GetApplicationMetadata()
        {
            // Returns null until an application has been opened.
            return _currentApplication?.GetMetadata();
        }


        public string GetCellData(HfmPovData data)
        {
            // Wraps the single pov in a sequence and reads Data from the first result.
            return GetCellsInfo(data.Yield())
                .First()
                .Data;
        }
             
        public IReadOnlyCollection<IHfmCellTextLabelResult> GetCellText(HfmPovData data)
        {
            return GetCellsInfo(data.Yield())
                .First()
                .Text;
        }

        /// <summary>
        /// Requires OpenApplication to have run first, since it calls the current application
        /// directly.
        /// </summary>
        public IReadOnlyList<CellInfo> GetCellsInfo(IEnumerable<HfmPovData> data)
        {
            return _currentApplication.GetCellsInfo(data);
        }


        public bool IsCustomDimensionValidForAccount(int accountId, HfmPovInfo customDimensionInfo, HfmPovInfo customMemberInfo)
        {
            return true;
        }

        public void Open()
        {
            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }

        public Credentials Credentials
        {
            get => _connection.Credentials;
            set => _connection.Credentials = value;
        }

        public CommunicationState State => _connection.State;
    }
}
