/*
 * Wraps HFM web services behind IWebServiceAdaptor in two ways: one class calls a single generated
 * client directly, the other picks one of two client proxies from the contract of the named
 * endpoint in the executable's configuration. A caller first creates and opens a client on an
 * endpoint, then opens an application and loads its metadata. Cell reads then turn each data
 * object's configured dimension paths into metadata member IDs and send them to the service. In
 * both classes, setting MetaData also rebuilds the mapper used for label lookups. The shared base
 * class takes a data service and a Polly policy registry from the service locator when it is
 * constructed.
 */
using HFM.Constants;
using HFM.Data;
using HFM.Data.Hfm11123;
using HFM.Data.Hfm11124;
using HFM.Data.Interfaces;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Mappers;
using CommonServiceLocator;
using Polly.Registry;
using GalveRia.HFMDataAdaptor.HFMWebService;
using Services.Contracts.Data;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Common.Extensions;
using Data;
using EnsureThat;

namespace HFM.WebServiceAdaptor
{
    /// <summary>
    /// Talks to the service through one GalveRiaWebServiceClient and keeps the loaded application
    /// metadata, which it uses to resolve labels to IDs.
    /// </summary>
    public class HFMWebServiceAdaptor : HFMWebServiceAdaptorBase, IWebServiceAdaptor
    {
        #region Fields

        private GalveRiaWebServiceClient _webServiceClient;
        private GalveRia.HFMDataAdaptor.HFMWebService.HFMMetadataCache _metadata;
        private Mappers.HFMDataMapper _mapper;
        /// <summary>
        /// Kept so DeepCopy can open a second client on the same endpoint.
        /// </summary>
        private string _endpoint;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Assign through this property, not the field, so that _mapper always matches the current
        /// metadata; setting null still builds a mapper over null.
        /// </summary>
        private GalveRia.HFMDataAdaptor.HFMWebService.HFMMetadataCache MetaData
        {
            get { return _metadata; }

            set
            {
                _metadata = value;
                _mapper = new Mappers.HFMDataMapper(_metadata);
            }
        }

        #endregion Properties

        public List<string> GetClusterNames()
        {
            return _webServiceClient.GetClusterNames();
        }

        public List<string> GetApplicationNames(string cluster)
        {
            // The generated member name is used as it stands; the names are sorted with the
            // default string comparer before they are returned.
            var appList = _webServiceClient.GetHFMApplicationInfo(cluster)
                .Select((app) => app.ApplicationNamek__BackingField);
            return appList.OrderBy(app => app).ToList();
        }

        public void CreateAndOpenWebServiceClient(string endpoint)
        {
            // Delegates with a fixed Credentials object built here, so the endpoint never keeps
            // its default credential behavior.
            CreateAndOpenWebServiceClient(endpoint, new Credentials("username", "password"));
        }

        public void CreateAndOpenWebServiceClient(string endpoint, Credentials credentials)
        {
            _endpoint = endpoint;
            // Credentials must be attached before Open so the behavior is in place when the
            // channel is built; Open runs last.
            _webServiceClient = new GalveRiaWebServiceClient(endpoint);
            SetCredentials(credentials);
            _webServiceClient.Open();
        }

        public object GetCellData(IGenericDataObject dataObj, IDictionary<string, string> customDimensionMappings)
        {
            // Each argument resolves the last label of one configured path to its metadata ID, and
            // the parent entity comes from the second-to-last entity label or -1; the order of
            // arguments is the positional order the client expects. A label missing from the
            // metadata makes FindId throw, because FindByLabel's result is dereferenced.
            var cellValue = _webServiceClient.GetCellData(
                FindId(MetaData.Scenarios, HFMConstants.Instance.ScenarioPath, dataObj),
                FindId(MetaData.Years, HFMConstants.Instance.YearPath, dataObj),
                FindId(MetaData.Periods, HFMConstants.Instance.PeriodPath, dataObj),
                FindId(MetaData.Views, HFMConstants.Instance.ViewPath, dataObj),
                FindId(MetaData.Entites, HFMConstants.Instance.EntityPath, dataObj),
                FindEntityParentId(dataObj),
                FindId(MetaData.Values, HFMConstants.Instance.ValuePath, dataObj),
                FindId(MetaData.Account, HFMConstants.Instance.AccountPath, dataObj),
                FindId(MetaData.ICPs, HFMConstants.Instance.IcpPath, dataObj),
                FindId(MetaData.Custom1, HFMConstants.Instance.Custom1Path, dataObj),
                FindId(MetaData.Custom2, HFMConstants.Instance.Custom2Path, dataObj),
                FindId(MetaData.Custom3, HFMConstants.Instance.Custom3Path, dataObj),
                FindId(MetaData.Custom4, HFMConstants.Instance.Custom4Path, dataObj));

            // The raw value is formatted by the data service with an empty format string and the
            // data object's type.
            return new ValueItem
            {
                ActualValue = cellValue,
                FormattedValue = DataService.GetFormatCultureBasedValue(string.Empty, dataObj.Type, cellValue)
            };
        }

        public IReadOnlyList<object> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjs, IDictionary<string, string> customDimensionMappings)
        {
            // Makes one service call per data object, one after another, and keeps the input order
            // in the result.
            return dataObjs.Select(dataObj => GetCellData(dataObj, customDimensionMappings)).ToList();
        }

        public bool IsCustomDimensionValidForAccount(int accountId, HfmPovInfo customDimensionInfo, HfmPovInfo customMemberInfo)
        {
            // The custom dimension's numeric ID is cast straight to the client's CustomType enum.
            return _webServiceClient.IsCustomDimensionValidForAccount(accountId,
                (CustomType)customDimensionInfo.ID, customMemberInfo.ID);
        }

        public bool OpenApplication(string domain, string user, string password, string cluster, string application)
        {
            // Domain and password may be empty but not null; user, cluster and application must
            // contain non-whitespace text.
            Ensure.That(domain, nameof(domain)).IsNotNull();
            Ensure.That(user, nameof(user)).IsNotNullOrWhiteSpace();
            Ensure.That(password, nameof(password)).IsNotNull();
            Ensure.That(cluster, nameof(cluster)).IsNotNullOrWhiteSpace();
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();

            return _webServiceClient.OpenApplication(domain, user, password, string.Empty, cluster, application);
        }

        public object GetApplicationMetadata()
        {
            // With no client, the null-conditional call stores null, which also replaces the
            // mapper with one built over null metadata.
            MetaData = _webServiceClient?.GetApplicationMetadata();
            return MetaData;
        }

        public bool HasMetadata()
        {
            return MetaData != null;
        }
        public void SetCredentials(Credentials credentials)
        {
            // The endpoint's behavior collection is keyed by type and allows one ClientCredentials
            // at a time, so the existing one is removed before the new one is added.
            _webServiceClient.Endpoint.Behaviors.Remove<System.ServiceModel.Description.ClientCredentials>();
            _webServiceClient.Endpoint.Behaviors.Add((System.ServiceModel.Description.ClientCredentials)credentials);
        }

        public bool NeedCredentialsForCluster { get; }

        public IHfmDataMapper HFMMapperFactory()
        {
            // Returns a new mapper on each call, separate from the _mapper this adaptor uses
            // internally.
            return new HFMDataMapper(MetaData);
        }

        public void ClearMetadata()
        {
            MetaData = null;
        }

        public bool IsMetadataItemExist(HFMDimensionType itemType, string label)
        {
            // Needs _mapper to exist, so MetaData must have been set at least once; an unknown
            // label gives null from FindByLabel, and the null-conditional turns that into false.
            return !string.IsNullOrWhiteSpace(
                _mapper
                    .GetCacheItems(itemType, string.Empty)
                    .Cast<HFMMetadataCacheItem>()
                    .FindByLabel(label)
                    ?.Label);
        }

        public void DisposeWebServiceClient()
        {
            // Only drops the reference without closing; afterwards State is null and calls that
            // use the client throw.
            _webServiceClient = null;
        }

        public CommunicationState? State => _webServiceClient?.State;

        public void Close()
        {
            _webServiceClient.Close();
        }

        public void CloseApplication()
        {
            _webServiceClient.CloseApplication();
        }
        public IWebServiceAdaptor ShallowCopy()
        {
            // The clone shares the same client, metadata and mapper objects, so closing the client
            // through one copy closes it for both.
            return (HFMWebServiceAdaptor)MemberwiseClone();
        }

        public IWebServiceAdaptor DeepCopy()
        {
            // The copy keeps the shared metadata but gets its own newly opened client on the same
            // endpoint, opened with the original's credentials.
            var result = ShallowCopy();
            // Reads back the credential behavior that SetCredentials attached, so the copy logs on
            // the same way.
            var credentials = (Credentials)_webServiceClient.Endpoint.Behaviors.Find<System.ServiceModel.Description.ClientCredentials>();
            result.CreateAndOpenWebServiceClient(_endpoint, credentials);
            return result;
        }

        private static int FindId(IEnumerable<HFMMetadataCacheItem> items, string configurationName, IGenericDataObject dataObj)
        {
            // Example: for labels [Total, Europe, France], the member looked up is France.
            return items.FindByLabel(dataObj.Configuration[configurationName].GetLabelsFromPath().Last()).Id;
        }

        private int FindEntityParentId(IGenericDataObject dataObj)
        {
            var entityLabelPath = dataObj.Configuration[HFMConstants.Instance.EntityPath].GetLabelsFromPath();
            // With the same labels the parent is Europe; a path with one label has no parent, and
            // -1 is sent instead.
            if (entityLabelPath.Count < 2) return -1;

            return MetaData.Entites.FindByLabel(entityLabelPath[entityLabelPath.Count - 2]).Id;
        }
    }

    /// <summary>
    /// Both adaptors take their data service and retry-policy registry from here, so
    /// ServiceLocator.Current must be set up before any adaptor is constructed.
    /// </summary>
    public abstract class HFMWebServiceAdaptorBase
    {
        protected HFMWebServiceAdaptorBase()
        {
            #region Data Service

            DataService = ServiceLocator.Current.GetInstance<IDataService>();

            #endregion

            PolicyRegistry = ServiceLocator.Current.GetInstance<IReadOnlyPolicyRegistry<string>>();
        }

        #region Protected Properties

        protected IDataService DataService { get; }

        protected IReadOnlyPolicyRegistry<string> PolicyRegistry { get; }

        #endregion
    }

    /// <summary>
    /// Sends cell reads in batches through an IHfmWebServiceClientProxy whose concrete type depends
    /// on which service contract the endpoint uses.
    /// </summary>
    public class HFM_11_1_2_3_WebServiceAdaptor : HFMWebServiceAdaptorBase, IWebServiceAdaptor
    {
        #region Static

        private static readonly IReadOnlyCollection<ChannelEndpointElement> Endpoints;

        /// <summary>
        /// Runs once per type and reads the executable's system.serviceModel client endpoints,
        /// keeping only those bound to either of the two HFM contracts.
        /// </summary>
        static HFM_11_1_2_3_WebServiceAdaptor()
        {
            Endpoints = ServiceModelSectionGroup
                .GetSectionGroup(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None))
                .Client
                .Endpoints
                .Cast<ChannelEndpointElement>()
                .Where(e => e.Contract == "HFM11123WebService.IGalveRiaWebService" ||
                            e.Contract == "Hfm11124WebService.HfmWebService")
                .ToList();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Either Hfm11123WebServiceClientProxy or Hfm11124WebServiceClientProxy, chosen in
        /// CreateWebServiceClient.
        /// </summary>
        private IHfmWebServiceClientProxy _webServiceClientProxy;

        private string _endpoint;

        private Mappers.HFM_11_1_2_3_DataMapper _mapper;

        private IHfmApplicationMetadataCache _metaData;

        #endregion

        #region Properties

        /// <summary>
        /// The private setter keeps _mapper rebuilt over whatever metadata is stored, null
        /// included.
        /// </summary>
        public IHfmApplicationMetadataCache MetaData
        {
            get { return _metaData; }
            private set
            {
                _metaData = value;
                _mapper = new HFM_11_1_2_3_DataMapper(_metaData);
            }
        }

        #endregion

        #region HFM_11_1_2_3_WebServiceAdaptor Methods and Overrides

        public List<string> GetClusterNames()
        {
            return _webServiceClientProxy.GetClusterNames().ToList();
        }

        public List<string> GetApplicationNames(string cluster)
        {
            return _webServiceClientProxy.GetApplicationNames(cluster).Order().ToList();
        }

        /// <summary>
        /// This overload opens without calling SetCredentials, so the proxy's own credentials are
        /// used.
        /// </summary>
        public void CreateAndOpenWebServiceClient(string endpoint)
        {
            CreateWebServiceClient(endpoint);
            _webServiceClientProxy.Open();
        }

        public void CreateAndOpenWebServiceClient(string endpoint, Credentials credentials)
        {
            CreateWebServiceClient(endpoint);
            SetCredentials(credentials);
            _webServiceClientProxy.Open();
        }

        public void SetCredentials(Credentials credentials)
        {
            _webServiceClientProxy.Credentials = credentials;
        }

        public bool NeedCredentialsForCluster => _webServiceClientProxy.NeedCredetialsForCluster;

        public object GetCellData(IGenericDataObject dataObj, IDictionary<string, string> customDimensionMappings)
        {
            var data = CreatePovData(dataObj, customDimensionMappings);
            // A single-item batch through the same bulk call that GetCellsData uses; the first
            // result belongs to this data object.
            var cellInfo = _webServiceClientProxy.GetCellsInfo(data.Yield()).First();
            return CreatePovResult(dataObj, cellInfo.Data, cellInfo.Text);
        }

        public IReadOnlyList<object> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjs, IDictionary<string, string> customDimensionMappings)
        {
            // The query is lazy and is enumerated by the proxy; Zip pairs results with inputs by
            // position, so the proxy must return them in request order, and any inputs beyond the
            // returned count are dropped.
            var data = dataObjs.Select(dataObj => CreatePovData(dataObj, customDimensionMappings));
            var cellInfos = _webServiceClientProxy.GetCellsInfo(data);

            return dataObjs.Zip(cellInfos, (dataObj, cellInfo) => CreatePovResult(dataObj, cellInfo.Data, cellInfo.Text)).ToList();
        }

        public bool IsCustomDimensionValidForAccount(int accountId, HfmPovInfo customDimensionInfo, HfmPovInfo customMemberInfo)
        {
            return _webServiceClientProxy.IsCustomDimensionValidForAccount(accountId, customDimensionInfo, customMemberInfo);
        }

        public bool OpenApplication(string domain, string user, string password, string cluster, string application)
        {
            // Same argument rules as the other adaptor; here no extra empty argument is passed to
            // the proxy.
            Ensure.That(domain, nameof(domain)).IsNotNull();
            Ensure.That(user, nameof(user)).IsNotNullOrWhiteSpace();
            Ensure.That(password, nameof(password)).IsNotNull();
            Ensure.That(cluster, nameof(cluster)).IsNotNullOrWhiteSpace();
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();

            return _webServiceClientProxy.OpenApplication(domain, user, password, cluster, application);
        }

        public object GetApplicationMetadata()
        {
            // Unlike the other adaptor, a missing proxy leaves the stored metadata and mapper as
            // they are.
            if (_webServiceClientProxy == null) return null;

            MetaData = _webServiceClientProxy.GetApplicationMetadata();
            return MetaData;
        }

        public bool HasMetadata()
        {
            return (MetaData != null);
        }

        public IHfmDataMapper HFMMapperFactory()
        {
            return new HFM_11_1_2_3_DataMapper(MetaData);
        }

        public void ClearMetadata()
        {
            MetaData = null;
        }

        public bool IsMetadataItemExist(HFMDimensionType itemType, string label)
        {
            // Needs _mapper from an earlier metadata assignment; the item counts as existing only
            // if it is found and has a non-whitespace label.
            var item = _mapper.GetCacheItems(itemType, string.Empty)
                .Cast<IHfmMetadataItem>()
                .ToList()
                .FindByLabel(label);
            return item != null && !string.IsNullOrWhiteSpace(item.Label);
        }

        public void DisposeWebServiceClient()
        {
            // Drops the reference without closing it, so State becomes null.
            _webServiceClientProxy = null;
        }

        public CommunicationState? State => _webServiceClientProxy?.State;

        public void Close()
        {
            _webServiceClientProxy.Close();
        }

        public void CloseApplication()
        {
            _webServiceClientProxy.CloseApplication();
        }

        public IWebServiceAdaptor ShallowCopy()
        {
            // The clone shares the proxy, metadata and mapper until DeepCopy replaces the proxy.
            return (HFM_11_1_2_3_WebServiceAdaptor)MemberwiseClone();
        }

        public IWebServiceAdaptor DeepCopy()
        {
            var result = ShallowCopy();
            // Builds a new proxy on the stored endpoint with the original proxy's credentials,
            // while the copy keeps the shared metadata.
            result.CreateAndOpenWebServiceClient(_endpoint, _webServiceClientProxy.Credentials);
            return result;
        }

        private HfmPovResult CreatePovResult(IGenericDataObject dataObject, string cellValue, IEnumerable<IHfmCellTextLabelResult> cellText)
        {
            // Pairs the formatted cell value with the cell's text entries, turned into name/value
            // pairs.
            return new HfmPovResult(
                new ValueItem
                {
                    ActualValue = cellValue,
                    FormattedValue = DataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, cellValue)
                },
                GetCellTexts(cellText));
        }

        private IReadOnlyCollection<HfmPovCustomInfo> GetCustomDimensionsInfo(IGenericDataObject dataObject,
            IDictionary<string, string> customDimensionMappings)
        {
            var result = new List<HfmPovCustomInfo>();
            // Produces one entry for each custom dimension in the metadata, in metadata order,
            // whatever the data object configures.
            foreach (var customDimension in MetaData.CustomDimensions)
            {
                var customDimensionUniqueName = customDimension.Name;
                var custom = MetaData.CustomDimensions.FirstOrDefault(cd => cd.Name == customDimensionUniqueName);
                if (custom == null) continue;

                var pathConfigKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, customDimensionUniqueName, customDimensionMappings);
                // The configuration key comes from the caller's custom-dimension mappings; when
                // the data object has no such key, the path is empty.
                var path = dataObject.Configuration.TryGetValue(pathConfigKey) ?? string.Empty;

                var member = custom.Members.FindByLabel(path.GetLabelsFromPath().Last());
                // A member label not found in the metadata makes this line throw, because member
                // is dereferenced without a check.
                result.Add(new HfmPovCustomInfo(new HfmPovInfo(custom.Id, custom.Name), new HfmPovInfo(member.Id, member.Label)));
            }

            return result;
        }

        private HfmPovData CreatePovData(IGenericDataObject dataObject, IDictionary<string, string> customDimensionMappings)
        {
            // Named arguments tie each resolved dimension to its HfmPovData parameter, whatever
            // the parameter order.
            return new HfmPovData(
                account: GetPovInfo(dataObject, MetaData.Account, HfmPov.Account),
                custom: GetCustomDimensionsInfo(dataObject, customDimensionMappings),
                entity: GetPovInfo(dataObject, MetaData.Entities, HfmPov.Entity),
                parentEntityID: GetParentEntityId(dataObject, MetaData.Entities),
                year: GetPovInfo(dataObject, MetaData.Years, HfmPov.Year),
                period: GetPovInfo(dataObject, MetaData.Periods, HfmPov.Period),
                value: GetPovInfo(dataObject, MetaData.Values, HfmPov.Value),
                scenario: GetPovInfo(dataObject, MetaData.Scenarios, HfmPov.Scenario),
                view: GetPovInfo(dataObject, MetaData.Views, HfmPov.View),
                icp: GetPovInfo(dataObject, MetaData.ICPs, HfmPov.Icp));
        }

        private static HfmPovInfo GetPovInfo(IGenericDataObject dataObject, IReadOnlyCollection<IHfmMetadataItem> members, HfmPov pov)
        {
            // Uses only the last path label, so [Total, Europe, France] resolves France, and a
            // label absent from the metadata throws here.
            var item = members.FindByLabel(dataObject.Configuration[pov.DataObjectPath].GetLabelsFromPath().Last());
            return new HfmPovInfo(item.Id, item.Label);
        }

        private static int GetParentEntityId(IGenericDataObject dataObject, IReadOnlyCollection<IHfmMetadataItem> entityMembers)
        {
            var entityLabelPath = dataObject.Configuration[HfmPov.Entity.DataObjectPath].GetLabelsFromPath();
            // Fewer than two labels means no parent, so -1 is used; otherwise the second-to-last
            // label is looked up.
            if (entityLabelPath.Count < 2) return -1;

            var item = entityMembers.FindByLabel(entityLabelPath[entityLabelPath.Count - 2]);

            return item.Id;
        }

        private static IReadOnlyCollection<CellTextInfo> GetCellTexts(IEnumerable<IHfmCellTextLabelResult> cellTextLabelResults)
        {
            return cellTextLabelResults.Select(result => new CellTextInfo
            {
                Name = result.Name,
                Value = result.Value
            }).ToReadOnly();
        }

        private void CreateWebServiceClient(string endpoint)
        {
            _endpoint = endpoint;
            _webServiceClientProxy = !IsHfm11123Endpoint(endpoint)
                ? (IHfmWebServiceClientProxy)new Hfm11124WebServiceClientProxy(endpoint, PolicyRegistry)
                : new Hfm11123WebServiceClientProxy(endpoint, PolicyRegistry);
        }

        private static bool IsHfm11123Endpoint(string endpointName)
        {
            // First throws if the name is not among the filtered configuration endpoints, so only
            // configured HFM endpoint names can be used.
            var endpoint = Endpoints.First(e => e.Name == endpointName);
            return endpoint.Contract == "HFM11123WebService.IGalveRiaWebService";
        }

        #endregion
    }
}
