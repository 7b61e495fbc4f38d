/*
 * The contract for a NetSuite web service session. It covers opening and disposing the client,
 * opening and closing an application, setting token credentials, and loading, clearing and
 * querying metadata. It also covers copying the adaptor and reading cell values for data objects
 * through custom dimension mappings.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Data;
using NetSuite.Data;
using static NetSuite.Helpers.Enums;
using NetSuite.Mappers;

namespace NetSuite.WebServiceAdaptor
{
    public interface IWebServiceAdaptor
    {
        void CreateAndOpenWebServiceClient();
        void CreateAndOpenWebServiceClient(string endpoint, Credentials credentials);
        bool OpenApplication(string domain, string user, string password, string cluster, string application);
        void DisposeWebServiceClient();
        CommunicationState? State { get; }
        void Close();
        void CloseApplication();
        object GetApplicationMetadata(string username, string password);
        bool HasMetadata();

        void SetCredentials(string tokenId, string tokenSecret, string accountId, string roleId);
        bool NeedCredentialsForRole { get; }
        INetSuiteDataMapper NetSuiteMapperFactory();
        void ClearMetadata();
        bool IsMetadataItemExist(NetSuiteDimensionType itemType, string label);
        IWebServiceAdaptor ShallowCopy();
        IWebServiceAdaptor DeepCopy();
        void RevokeToken();
        object GetCellData(IGenericDataObject povData, IDictionary<string, string> customDimensionMappings);
        /// <summary>
        /// The batch form of GetCellData, which returns one list of value items for many data
        /// objects.
        /// </summary>
        IReadOnlyList<ValueItem> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjs, IDictionary<string, string> customDimensionMappings);
        /// <summary>
        /// Checks whether a custom dimension and member pair applies to the given account id.
        /// </summary>
        bool IsCustomDimensionValidForAccount(int accountId, NetSuitePovInfo customDimensionInfo, NetSuitePovInfo customMemberInfo);
    }
}
