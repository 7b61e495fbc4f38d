// The data contracts of the HFM 11.1.2.3 service (IGalveRiaWebService, in
// HFM_11/_1/_2/_3/FakeAssemblyReferences.cs), written from the callers under Data/Hfm11123; the
// slice types are named by the contract only and carry nothing the adaptor reads.
namespace GalveRia.HFMDataAdaptor.HFM11123WebService
{
    /// <summary>
    /// Name and Namespace set the type's XML name and namespace on the wire and must equal the
    /// service's for DataContractSerializer to map it; every contract here uses the same namespace
    /// string.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMApplicationInfo", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMApplicationInfo
    {
        /// <summary>
        /// A DataMember without a Name takes the property name as its element name, so renaming a
        /// property here changes which element the serializer looks for.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApplicationName { get; set; }
    }

    /// <summary>
    /// One metadata member. No Order is given, so DataContractSerializer writes and expects the
    /// members alphabetically, and reordering these properties in source changes nothing on the
    /// wire.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMMetadataItem", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMMetadataItem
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
    /// As a derived contract, the base's members are serialized first, then TopCustoms, which pairs
    /// each custom dimension id with a top member id rather than using one field per custom.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMAccountMetadata", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMAccountMetadata : HFMMetadataItem
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<TopCustomDimensionInfo> TopCustoms { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="TopCustomDimensionInfo", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class TopCustomDimensionInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DimensionId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TopCustomMemberId { get; set; }
    }

    /// <summary>
    /// Members reuses the plain metadata item, so a custom dimension's members carry the same id,
    /// label, description, order and parent ids as the other dimensions.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMCustomDimension", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMCustomDimension
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Alias { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Members { get; set; }
    }

    /// <summary>
    /// A Name and Value pair, returned by GetCellText and also held in the metadata cache's Labels
    /// list.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMCellTextLabelResult", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMCellTextLabelResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value { get; set; }
    }

    /// <summary>
    /// Everything GetApplicationMetadata returns comes in one message; a list the service leaves
    /// out deserializes as null, not as an empty list, and Entites keeps this exact spelling
    /// because it is the element name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMMetadataCache", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMMetadataCache
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMAccountMetadata> Account { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Entites { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> ICPs { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Periods { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Scenarios { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Values { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Views { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMMetadataItem> Years { get; set; }
        /// <summary>
        /// The custom dimensions come as a list here, so their number is not set at four.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMCustomDimension> CustomDimensions { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMCellTextLabelResult> Labels { get; set; }
    }

    /// <summary>
    /// Identifies one custom dimension member inside an HFMPOVData by its dimension id and member
    /// id.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMCustomMemberInfo", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMCustomMemberInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DimensionId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberId { get; set; }
    }

    /// <summary>
    /// HFMPOVData names a cell by ids: one member id per named dimension, ParentEntityId beside
    /// EntityId, and a list of custom members of any length.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMPOVData", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMPOVData
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScenarioId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int YearId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PeriodId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ViewId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EntityId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ParentEntityId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ValueId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ICPId { get; set; }
        /// <summary>
        /// A null list is serialized as a nil element, not as an empty list.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<HFMCustomMemberInfo> CustomDimensions { get; set; }
    }

    /// <summary>
    /// HFMPOVResult has no members, so each result deserializes as an empty object whatever the
    /// service sends inside it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMPOVResult", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMPOVResult
    {
    }

    /// <summary>
    /// HFMSliceData has no members either, so passing one to a slice call serializes an empty
    /// element and no slice parameters reach the service.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HFMSliceData", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public class HFMSliceData
    {
    }

    /// <summary>
    /// The client of IGalveRiaWebService: each call goes over the channel of the endpoint that
    /// the configuration names.
    /// </summary>
    public class GalveRiaWebServiceClient : System.ServiceModel.ClientBase<IGalveRiaWebService>, IGalveRiaWebService
    {
        /// <summary>
        /// ClientBase reads the binding, address and behaviours from the named endpoint element in
        /// the application's configuration when the client is constructed.
        /// </summary>
        public GalveRiaWebServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Channel is created on first use and then reused, so every call below shares one channel
        /// and its state.
        /// </summary>
        public System.Collections.Generic.List<string> GetClusterNames() => Channel.GetClusterNames();

        public System.Collections.Generic.List<HFMApplicationInfo> GetHFMApplicationInfo(string clusterName) => Channel.GetHFMApplicationInfo(clusterName);

        /// <summary>
        /// The six strings are sent in this order as ordinary operation parameters, credentials
        /// included.
        /// </summary>
        public bool OpenApplication(string domain, string user, string password, string ssoToken, string sCluster, string sApp) => Channel.OpenApplication(domain, user, password, ssoToken, sCluster, sApp);

        public void CloseApplication() => Channel.CloseApplication();

        public HFMMetadataCache GetApplicationMetadata() => Channel.GetApplicationMetadata();

        /// <summary>
        /// Sends one HFMPOVData and returns the cell as a string, exactly as the service formats
        /// it.
        /// </summary>
        public string GetCellData(HFMPOVData data) => Channel.GetCellData(data);

        /// <summary>
        /// Slice calls return a list of HFMPOVResult, though that type reads no fields.
        /// </summary>
        public System.Collections.Generic.List<HFMPOVResult> GetCellDataSlice(HFMSliceData data) => Channel.GetCellDataSlice(data);

        public System.Collections.Generic.List<HFMCellTextLabelResult> GetCellText(HFMPOVData data) => Channel.GetCellText(data);

        public System.Collections.Generic.List<HFMPOVResult> GetCellTextSlice(HFMSliceData data) => Channel.GetCellTextSlice(data);

        /// <summary>
        /// Takes three ids in this order: account, custom dimension, then member of that dimension;
        /// all are ints, so swapped arguments still compile.
        /// </summary>
        public bool IsCustomDimensionValidForAccount(int accountId, int customDimensionId, int customDimensionMemberId) => Channel.IsCustomDimensionValidForAccount(accountId, customDimensionId, customDimensionMemberId);
    }
}
