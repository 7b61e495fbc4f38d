/*
 * Client operations on the HFM web service. It lists clusters, then application names for a chosen
 * cluster, and opens an application with domain, user, password, cluster and application. It then
 * reads metadata and cell data for POV points and checks custom members against an account. State,
 * Open and Close use the WCF CommunicationState model, and NeedCredetialsForCluster tells whether
 * a cluster needs credentials.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace HFM.Data.Interfaces
{
    internal interface IHfmWebServiceClientProxy
    {
        IReadOnlyCollection<string> GetClusterNames();
        IReadOnlyCollection<string> GetApplicationNames(string clusterName);
        bool OpenApplication(
            string domain,
            string user,
            string password,
            string cluster,
            string application);

        void CloseApplication();
        Credentials Credentials { get; set; }
        IHfmApplicationMetadataCache GetApplicationMetadata();

        CommunicationState State { get; }
        void Open();
        void Close();
        string GetCellData(HfmPovData data);
        IReadOnlyList<CellInfo> GetCellsInfo(IEnumerable<HfmPovData> data);
        IReadOnlyCollection<IHfmCellTextLabelResult> GetCellText(HfmPovData data);
        bool NeedCredetialsForCluster { get; }
        bool IsCustomDimensionValidForAccount(int accountId, HfmPovInfo customDimensionInfo, HfmPovInfo customMemberInfo);
    }
}
