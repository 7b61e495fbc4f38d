// The data contracts of the HFM web service (IGalveRiaWebService, in
// HFM_11/_1/_2/_3/FakeAssemblyReferences.cs) that the first adaptor generation reads, written from
// their callers (WebServiceAdaptor, the mappers and helpers, Data/Hfm11121).
namespace GalveRia.HFMDataAdaptor.HFMWebService
{
    /// <summary>
    /// Has the same wire name and namespace as the HFM11123WebService type of this name, but its
    /// only member's element name is ApplicationNamek__BackingField, taken verbatim from the
    /// property.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMApplicationInfo", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMApplicationInfo
    {
        /// <summary>
        /// The property name is the element name, so it must keep this exact form for the value to
        /// be filled; otherwise the property stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApplicationNamek__BackingField { get; set; }
    }

    /// <summary>
    /// Base item for every dimension list: id, label, description, order and parent ids, read
    /// alphabetically by DataContractSerializer because no Order is set.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMMetadataCacheItem", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMMetadataCacheItem
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Label { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Order { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] ParentIds { get; set; }
    }

    /// <summary>
    /// Account items add exactly four top custom ids, one per custom dimension field, in place of a
    /// list.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMAccountCacheItem", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMAccountCacheItem : HFMMetadataCacheItem
    {
        /// <summary>
        /// Each id is an int, so when the service omits one the property holds 0, not null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TopCustom1Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TopCustom2Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TopCustom3Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TopCustom4Id { get; set; }
    }

    /// <summary>
    /// Unlike the HFM11123WebService type of this name, this one carries Id spelled this way and
    /// has no Alias.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMCustomDimension", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMCustomDimension
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Members { get; set; }
    }

    /// <summary>
    /// Holds the cache of all dimension lists; a list that is missing deserializes as null, and
    /// Entites keeps this spelling because it is its element name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMMetadataCache", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMMetadataCache
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMAccountCacheItem> Account { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Entites { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> ICPs { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Periods { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Scenarios { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Values { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Views { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Years { get; set; }
        /// <summary>
        /// Custom1 to Custom4 hold the four custom dimensions' members directly, next to the
        /// general CustomDimensions list below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Custom1 { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Custom2 { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Custom3 { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataCacheItem> Custom4 { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMCustomDimension> CustomDimensions { get; set; }
    }

    /// <summary>
    /// The client of IGalveRiaWebService: each call goes over the channel of the endpoint that
    /// the configuration names.
    /// </summary>
    public class GalveRiaWebServiceClient : System.ServiceModel.ClientBase<IGalveRiaWebService>, IGalveRiaWebService
    {
        /// <summary>
        /// The endpoint's binding and address come from the named configuration entry when the
        /// client is constructed.
        /// </summary>
        public GalveRiaWebServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Every member forwards to the lazily created Channel, which is kept and shared by all
        /// later calls.
        /// </summary>
        public System.Collections.Generic.List<string> GetClusterNames() => Channel.GetClusterNames();

        public System.Collections.Generic.List<HFMApplicationInfo> GetHFMApplicationInfo(string clusterName) => Channel.GetHFMApplicationInfo(clusterName);

        /// <summary>
        /// The credentials, then the cluster and application names, are sent positionally in this
        /// order.
        /// </summary>
        public bool OpenApplication(string domain, string user, string password, string ssoToken, string sCluster, string sApp) => Channel.OpenApplication(domain, user, password, ssoToken, sCluster, sApp);

        public void CloseApplication() => Channel.CloseApplication();

        public HFMMetadataCache GetApplicationMetadata() => Channel.GetApplicationMetadata();

        /// <summary>
        /// Thirteen ids are passed by position: scenario, year, period, view, entity, entity
        /// parent, value, account, ICP, then custom 1 to 4. All are ints, so a swapped pair
        /// compiles and names a different cell.
        /// </summary>
        public string GetCellData(int scenarioId, int yearId, int periodId, int viewId, int entityId, int entityParentId, int valueId, int accountId, int icpId, int custom1Id, int custom2Id, int custom3Id, int custom4Id)
            => Channel.GetCellData(scenarioId, yearId, periodId, viewId, entityId, entityParentId, valueId, accountId, icpId, custom1Id, custom2Id, custom3Id, custom4Id);

        /// <summary>
        /// Takes a CustomType between the account id and dimensionId, where the other
        /// GalveRiaWebServiceClient takes three ints.
        /// </summary>
        public bool IsCustomDimensionValidForAccount(int accountId, CustomType customType, int dimensionId) => Channel.IsCustomDimensionValidForAccount(accountId, customType, dimensionId);
    }
}
