using System;

namespace HFM.HFM_11._1._2._3
{
    public interface IHfm11123RefreshLinksService
    {
        System.Collections.Generic.IEnumerable<global::Data.RefreshLinksActionItem> RefreshLinksValues(HFM_11_1_2_3_DataAdaptor adaptor, global::Data.IRatDocument document, global::Data.RefreshLinksStatusItem statusItem, System.Collections.Generic.IEnumerable<string> anchorIdsToRefresh);
    }
}

namespace HFM.Helpers
{
    using global::Data.Interfaces;
    using static HFM.Helpers.Enums;
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml.Serialization;

    public interface IHFMCacheItem : IConvertToTaxonomyNodeSlim, ICloneable
    {
        ObservableCollection<IHFMCacheItem> Children { get; set; }
        HFMMemberSelectorControlDisplayItemsTypeEnum CustomDisplayItemsType { get; set; }
        int CustomMemberType { get; set; }
        string DisplayText { get; }
        FontStyle Fontstyle { get; set; }
        Color GlowColor { get; set; }
        int GlowSize { get; set; }
        string Icon { get; set; }
        string Path { get; set; }
        string Parent { get; set; }
        double SearchOpacity { get; set; }
        int Order { get; }
        bool IsMappedMemberItem();
        HFMMappingDimensionType? HFMMappedItemType { get; set; }
        string Label { get; }
    }
}

namespace HFM.Hfm11124WebService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://hfmwebservice.ra.galvetra/", ConfigurationName="Hfm11124WebService.HfmWebService")]
    public  interface HfmWebService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/isCustomDimensionMemberValidRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/isCustomDimensionMemberValidResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/isCustomDimensionMemberValid/Fault/HFMException" +
            "", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        HFM.Hfm11124WebService.isCustomDimensionMemberValidResponse isCustomDimensionMemberValid(HFM.Hfm11124WebService.isCustomDimensionMemberValidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/isCustomDimensionMemberValidRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/isCustomDimensionMemberValidResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.isCustomDimensionMemberValidResponse> isCustomDimensionMemberValidAsync(HFM.Hfm11124WebService.isCustomDimensionMemberValidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationNamesRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationNames/Fault/HFMException" +
            "", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        HFM.Hfm11124WebService.getApplicationNamesResponse getApplicationNames(HFM.Hfm11124WebService.getApplicationNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationNamesRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationNamesResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.getApplicationNamesResponse> getApplicationNamesAsync(HFM.Hfm11124WebService.getApplicationNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationMetadataRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationMetadata/Fault/HFMExceptio" +
            "n", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        HFM.Hfm11124WebService.getApplicationMetadataResponse getApplicationMetadata(HFM.Hfm11124WebService.getApplicationMetadataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationMetadataRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getApplicationMetadataResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.getApplicationMetadataResponse> getApplicationMetadataAsync(HFM.Hfm11124WebService.getApplicationMetadataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getCellDataRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getCellDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/getCellData/Fault/HFMException" +
            "", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        HFM.Hfm11124WebService.getCellDataResponse getCellData(HFM.Hfm11124WebService.getCellDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getCellDataRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getCellDataResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.getCellDataResponse> getCellDataAsync(HFM.Hfm11124WebService.getCellDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/closeApplicationRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/closeApplicationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/closeApplication/Fault/HFMException" +
            "", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HFM.Hfm11124WebService.closeApplicationResponse closeApplication(HFM.Hfm11124WebService.closeApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/closeApplicationRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/closeApplicationResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.closeApplicationResponse> closeApplicationAsync(HFM.Hfm11124WebService.closeApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getClusterNamesRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getClusterNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/getClusterNames/Fault/HFMException" +
            "", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        HFM.Hfm11124WebService.getClusterNamesResponse getClusterNames(HFM.Hfm11124WebService.getClusterNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/getClusterNamesRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/getClusterNamesResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.getClusterNamesResponse> getClusterNamesAsync(HFM.Hfm11124WebService.getClusterNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/openApplicationRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/openApplicationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(HFM.Hfm11124WebService.HFMException), Action="http://hfmwebservice.ra.galvetra/HfmWebService/openApplication/Fault/HFMException" +
            "", Name="HFMException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        HFM.Hfm11124WebService.openApplicationResponse openApplication(HFM.Hfm11124WebService.openApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://hfmwebservice.ra.galvetra/HfmWebService/openApplicationRequest", ReplyAction="http://hfmwebservice.ra.galvetra/HfmWebService/openApplicationResponse")]
        System.Threading.Tasks.Task<HFM.Hfm11124WebService.openApplicationResponse> openApplicationAsync(HFM.Hfm11124WebService.openApplicationRequest request);
    }
}

namespace HFM.Mappers
{
    using System.Collections.Generic;
    using static HFM.Helpers.Enums;

    public interface IHfmDataMapper
    {
        HFMCustomItemType GetCustomDimensionItemType(string dimensionUniqueName);
        string GetImageSource(HFMDimensionType type);
        IReadOnlyCollection<object> GetCacheItems(HFMDimensionType type, string customDimensionUniqueName);
        IReadOnlyCollection<object> GetCustomDimensionMembers(string customDimensionUniqueName);
        IReadOnlyCollection<object> GetCacheItemsByConfigrationPath(string name);
        string GetDisplayLabel(string dimensionsName);
        HFMDimensionType GetHFMType(string dimensionsName);
        string GetCustomDimensionUniqueName(string dimensionsName);
        HFMDimensionType MappingDimensionType2DimensionType(HFMMappingDimensionType mappingType);
    }
}

namespace HFM.WebServiceAdaptor
{
    using Data;
    using Mappers;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    public interface IWebServiceAdaptor
    {
        List<string> GetClusterNames();
        List<string> GetApplicationNames(string cluster);
        void CreateAndOpenWebServiceClient(string endpoint);
        void CreateAndOpenWebServiceClient(string endpoint, Credentials credentials);
        object GetCellData(global::Data.IGenericDataObject povData, IDictionary<string, string> customDimensionMappings);
        IReadOnlyList<object> GetCellsData(IReadOnlyCollection<global::Data.IGenericDataObject> dataObjs, IDictionary<string, string> customDimensionMappings);
        bool IsCustomDimensionValidForAccount(int accountId, HfmPovInfo customDimensionInfo, HfmPovInfo customMemberInfo);
        bool OpenApplication(string domain, string user, string password, string cluster, string application);
        void DisposeWebServiceClient();
        CommunicationState? State { get; }
        void Close();
        void CloseApplication();
        object GetApplicationMetadata();
        bool HasMetadata();
        void SetCredentials(Credentials credentials);
        bool NeedCredentialsForCluster { get; }
        IHfmDataMapper HFMMapperFactory();
        void ClearMetadata();
        bool IsMetadataItemExist(HFM.Helpers.Enums.HFMDimensionType itemType, string label);
        IWebServiceAdaptor ShallowCopy();
        IWebServiceAdaptor DeepCopy();
    }
}

namespace GalveRia.HFMDataAdaptor.HFM11123WebService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="HFM11123WebService.IGalveRiaWebService", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IGalveRiaWebService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetClusterNames", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetClusterNamesResponse")]
        System.Collections.Generic.List<string> GetClusterNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetHFMApplicationInfo", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetHFMApplicationInfoResponse")]
        System.Collections.Generic.List<HFMApplicationInfo> GetHFMApplicationInfo(string clusterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/OpenApplication", ReplyAction="http://tempuri.org/IGalveRiaWebService/OpenApplicationResponse")]
        bool OpenApplication(string domain, string user, string password, string ssoToken, string sCluster, string sApp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/CloseApplication", ReplyAction="http://tempuri.org/IGalveRiaWebService/CloseApplicationResponse")]
        void CloseApplication();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetApplicationMetadata", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetApplicationMetadataResponse")]
        HFMMetadataCache GetApplicationMetadata();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetCellData", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetCellDataResponse")]
        string GetCellData(HFMPOVData data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetCellDataSlice", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetCellDataSliceResponse")]
        System.Collections.Generic.List<HFMPOVResult> GetCellDataSlice(HFMSliceData data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetCellText", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetCellTextResponse")]
        System.Collections.Generic.List<HFMCellTextLabelResult> GetCellText(HFMPOVData data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetCellTextSlice", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetCellTextSliceResponse")]
        System.Collections.Generic.List<HFMPOVResult> GetCellTextSlice(HFMSliceData data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/IsCustomDimensionValidForAccount", ReplyAction="http://tempuri.org/IGalveRiaWebService/IsCustomDimensionValidForAccountResponse")]
        bool IsCustomDimensionValidForAccount(int accountId, int customDimensionId, int customDimensionMemberId);
    }
}

namespace GalveRia.HFMDataAdaptor.HFMWebService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomType", Namespace="http://schemas.datacontract.org/2004/07/Galvetra.GalveRia.HFMService")]
    public enum CustomType : int
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom1 = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom2 = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom3 = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom4 = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="HFMWebService.IGalveRiaWebService", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IGalveRiaWebService
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetClusterNames", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetClusterNamesResponse")]
        System.Collections.Generic.List<string> GetClusterNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetHFMApplicationInfo", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetHFMApplicationInfoResponse")]
        System.Collections.Generic.List<HFMApplicationInfo> GetHFMApplicationInfo(string clusterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/OpenApplication", ReplyAction="http://tempuri.org/IGalveRiaWebService/OpenApplicationResponse")]
        bool OpenApplication(string domain, string user, string password, string ssoToken, string sCluster, string sApp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/CloseApplication", ReplyAction="http://tempuri.org/IGalveRiaWebService/CloseApplicationResponse")]
        void CloseApplication();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetApplicationMetadata", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetApplicationMetadataResponse")]
        HFMMetadataCache GetApplicationMetadata();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/GetCellData", ReplyAction="http://tempuri.org/IGalveRiaWebService/GetCellDataResponse")]
        string GetCellData(int scenarioId, int yearId, int periodId, int viewId, int entityId, int entityParentId, int valueId, int accountId, int icpId, int custom1Id, int custom2Id, int custom3Id, int custom4Id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGalveRiaWebService/IsCustomDimensionValidForAccount", ReplyAction="http://tempuri.org/IGalveRiaWebService/IsCustomDimensionValidForAccountResponse")]
        bool IsCustomDimensionValidForAccount(int accountId, GalveRia.HFMDataAdaptor.HFMWebService.CustomType customType, int dimensionId);
    }
}
