/*
 * Wraps an HFM application as a data connection: the MetaData setter builds a matching
 * HFMDataMapper, and most lookups and tree builds go through that Mapper and HFMHelper. Tree and
 * lookup methods return empty or default results until metadata has been set. Live checks go to
 * WebServiceAdaptor and only run while ConnectionState shows the application open. ShallowCopy and
 * Clone copy connection state in different ways, and ToTaxonomyNodeSlim turns the cached dimension
 * trees into a taxonomy node tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DataAdaptors.Common.Contracts;
using Data;
using Data.Interfaces;
using HFM.Constants;
using HFM.Data;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Mappers;
using HFM.WebServiceAdaptor;
using log4net;
using CommonServiceLocator;
using TaxonomyData;
using HFM.Models;
using GalveRia.HFMDataAdaptor.HFMWebService;

namespace HFM.DataConnections
{
    public sealed class HFMDataConnection : HFMConnectionBase, IConvertToTaxonomyNodeSlim
    {
        /// <summary>
        /// Backing field for MetaData. Setting it through the property also rebuilds Mapper, but
        /// ShallowCopy writes this field directly and copies Mapper alongside it.
        /// </summary>
        private HFMMetadataCache _metaData;
        public HFMDataConnection(IGenericDataConnection connection) : base(connection, GetAdaptorInfo())
        {

        }

        public HFMDataConnection() : base(GetAdaptorInfo())
        {
        }

        /// <summary>
        /// Resets the connection to closed and gives it a new web service adaptor, so any earlier
        /// session state on the old adaptor is no longer used.
        /// </summary>
        public override void Initialize()
        {
            Log = LogManager.GetLogger(typeof(HFMDataConnection));
            ConnectionState = HFMConnectionState.ConnectionClosed;
            WebServiceAdaptor = new HFMWebServiceAdaptor();
        }

        /// <summary>
        /// Used by Clone. It assigns MetaData through the property rather than copying Mapper, so
        /// the clone gets its own HFMDataMapper built over the source's cache.
        /// </summary>
        private HFMDataConnection(HFMDataConnection connection) : base(connection, GetAdaptorInfo())
        {
            InjectHfmPropertiesFrom(connection);
            MetaData = connection.MetaData;
        }

        public HFMMetadataCache MetaData
        {
            get { return _metaData; }
            // Keeps Mapper in step with the cache. A null value also clears Mapper, so methods
            // that use Mapper without checking HasMetaData need metadata to be set first.
            set
            {
                _metaData = value;
                Mapper = value != null ? new HFMDataMapper(_metaData) : null;
            }
        }

        protected override void ClearMetadata()
        {
            MetaData = null;
        }

        protected override void SetConnectionMetadata(object metadata)
        {
            MetaData = metadata as HFMMetadataCache;
        }

        public override bool IsCheckFingerPrint()
        {
            return false;
        }

        /// <summary>
        /// Relies on Mapper, which is only set once MetaData is non-null.
        /// </summary>
        internal override HFMCustomItemType GetCustomDimensionItemType(string dimensionUniqueName)
        {
                return Mapper.GetCustomDimensionItemType(dimensionUniqueName);
         }

         internal override Dictionary<string, IEnumerable<object>> GetCustomDimensionsHierarchy()
        {
            // Keys the result by each custom dimension's unique name and builds each value with
            // GetTree for that dimension.
            return GetCustomDimensionNamesAndUniqueNames().Values.ToDictionary((dim) => dim, (dim) => GetTree(HFMDimensionType.Custom, dim));
        }

        internal override Dictionary<string, string> GetCustomDimensionNamesAndUniqueNames()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Pairs the two constant arrays by index, so the unique name at position i must belong
            // to the display name at position i. Dictionary.Add rejects a repeated display name.
            for (int i = 0; i < HFMConstants.Instance.CustomDimensionsNames.Length; i++)
            {
                result.Add(HFMConstants.Instance.CustomDimensionsNames[i], HFMConstants.Instance.CustomUniqDimensionsNames[i]);
            }
            return result;
        }

         /// <summary>
         /// Turns the mapper's item type into the CustomType number the web service expects. Any
         /// item type other than Custom2, Custom3 or Custom4 falls through to Custom1.
         /// </summary>
         private int GetCustomDimensionType(string dimensionUniqueName)
         {
             CustomType resultType = CustomType.Custom1;
             switch (GetCustomDimensionItemType(dimensionUniqueName))
             {
                 case HFMCustomItemType.Custom2:
                     resultType = CustomType.Custom2;
                     break;
                 case HFMCustomItemType.Custom3:
                     resultType = CustomType.Custom3;
                     break;
                 case HFMCustomItemType.Custom4:
                     resultType = CustomType.Custom4;
                     break;
             }
             return (int)resultType;
         }

         internal override CustomHFMAccountCacheItem GetAccountCacheItemFromTree(string path, IEnumerable<object> accountHierarchy)
         {
             var cachedItems = accountHierarchy.Cast<CustomHFMAccountCacheItem>().ToList();
             return HFMHelper.TryGetCustomAccountCacheItemFromTree(path, cachedItems,
                 HasMetaData() ? MetaData.Account : new List<HFMAccountCacheItem>());
         }

         /// <summary>
         /// Returns null when no metadata is loaded, because result is only assigned inside the
         /// HasMetaData branch.
         /// </summary>
         internal override CustomHFMMetadataCacheItem GetMetaDataCacheItemFromTree(string path, IEnumerable<object> dimensionHierarchy, HFMDimensionType type, string customDimensionUniqueName)
         {
             CustomHFMMetadataCacheItem result = null;
             var cachedItems = dimensionHierarchy.Cast<CustomHFMMetadataCacheItem>().ToList();
             if (HasMetaData())
             {
                 var cacheItems = Mapper.GetCacheItems(type, customDimensionUniqueName).Cast<HFMMetadataCacheItem>().ToList();
                 string icon = Mapper.GetImageSource(type);
                 result = HFMHelper.TryGetCustomMetadataCacheItemFromTree(path, cachedItems, cacheItems);
             }
             return result;
         }

         /// <summary>
         /// Searches the members of the named custom dimension for the first valid path to the item
         /// with this id. Mapper must be set.
         /// </summary>
         internal override string GetFirstValidPathForItemByIdForCustomDimensions(int id, string customDimensionUniqueName)
         {
            return HFMHelper.GetFirstValidPathForItemById(id,
                Mapper.GetCustomDimensionMembers(customDimensionUniqueName).Cast<HFMMetadataCacheItem>().ToList());
         }

         protected override object GetEmptyCellData()
         {
             return new ValueItem();
         }

         internal override IReadOnlyCollection<object> GenerateTree(HFMDimensionType hfmDimensionType, string customDimensionUniqueName)
         {
             // Without metadata the result is an empty read-only collection, so callers can still
             // enumerate it.
             if (!HasMetaData())
             {
                 return Enumerable.Empty<object>().ToReadOnly();
             }
             var metaDataItems = Mapper.GetCacheItems(hfmDimensionType, customDimensionUniqueName);
             var image = Mapper.GetImageSource(hfmDimensionType);
             return TreeGenerator.GenerateTree(hfmDimensionType, metaDataItems, image);
         }

         /// <summary>
         /// Loaded metadata is only a gate here. The existence check itself is a web service call,
         /// and it returns false whenever metadata is missing.
         /// </summary>
         internal override bool CheckMemberExists(HFMDimensionType dimensionType, string findByLabel)
         {
             var result = false;
             if (HasMetaData())
             {
                result = WebServiceAdaptor.IsMetadataItemExist(dimensionType, findByLabel);
            }

             return result;
         }

         public override bool DoesConfigFingerPrintMatched(string otherFingerPrint)
         {
             return true;
         }

         /// <summary>
         /// Works in two stages. First, "ConnectionId" and each dimension's path key must all be
         /// non-empty in the configuration. Then, only while the application is open, the last
         /// label of each dimension's path must be found among that dimension's cached items. For a
         /// path holding labels A, B, C, only C is looked up. In every other case the result is
         /// false.
         /// </summary>
         public override bool DataObjectIsValid(IGenericDataObject completeDataObject)
         {
             bool result = false;
             string[] names = HFMConstants.Instance.Dimensions.Select(HFMConstants.GetPathName).ToArray();
             if (new[]
             {
                "ConnectionId"
             }
             .Concat(names)
             .ToArray()
             .All(name => !string.IsNullOrEmpty(completeDataObject.Configuration[name])))
             {
                if (ConnectionState == HFMConnectionState.ApplicationOpen)
                {
                    result = HFMConstants.Instance.Dimensions.All(name => Mapper.GetCacheItemsByConfigrationPath(name).Cast<HFMMetadataCacheItem>().ToList().FindByLabel(HFMHelper.GetLabelsFromPath(completeDataObject.Configuration[HFMConstants.GetPathName(name)]).Last()) != null);    
                }
             }
             return result;
         }

         /// <summary>
         /// Converts the unique name to its CustomType number before asking the web service.
         /// </summary>
         internal override bool IsCustomDimensionValidForAccount(int accountId, string dimensionUniqueName, HfmPovInfo memberInfo)
         {
             int customDimensionType = GetCustomDimensionType(dimensionUniqueName);

             bool result = false;

             if (ConnectionState == HFMConnectionState.ApplicationOpen)
             {
                 try
                 {
                     result = WebServiceAdaptor.IsCustomDimensionValidForAccount(accountId, new HfmPovInfo(customDimensionType, dimensionUniqueName),
                         memberInfo);
                 }
                 catch (Exception exc)
                 {
                     Log.ErrorFormat("Error during IsCustomDimensionValidForAccount() : {0}", exc);
                     ConnectionState = HFMConnectionState.ConnectionClosed;
                 }
             }

             return result;
         }

         /// <summary>
         /// Clearing the mappings first lets repeated calls rebuild them without adding duplicate
         /// keys. Each custom unique name is mapped to itself.
         /// </summary>
         public override void GenerateCustomDimensionMappings()
         {
             //By custom unique name
             CustomDimensionMappings.Clear();
             foreach (var customUniqueName in HFMConstants.Instance.CustomUniqDimensionsNames)
             {
                 CustomDimensionMappings.Add(customUniqueName, customUniqueName);
             }
         }


         internal override int GetCustomDimensionID(string dimensionUniqName)
         {
             //we don't need ID to remap an assoc in HFM
             return -1;
         }


         internal override List<CellTextInfo> GetCellTexts()
         {
             //HFM has not cell text support
             return new List<CellTextInfo>();
         }

        /// <summary>
        /// Uses the public constructor, then sets _metaData and Mapper directly so the copy shares
        /// the same mapper instead of building a new one. Mappings, the dimension tree cache,
        /// injected properties and login info are copied afterwards.
        /// </summary>
        public override HFMConnectionBase ShallowCopy()
        {
            var newConnection = new HFMDataConnection
            {
                WebServiceAdaptor = WebServiceAdaptor.ShallowCopy(),
                _metaData = _metaData,
                Mapper = Mapper,
                ConnectionState = ConnectionState,
                FingerPrint = FingerPrint
            };
            newConnection.CustomDimensionMappings.AddRange(CustomDimensionMappings);
            newConnection.DimensionTreeCache.Inject(DimensionTreeCache);
            newConnection.InjectFrom(this);
            newConnection.SetLoginInfo(LoginInfo);
            return newConnection;
        }

        /// <summary>
        /// If the source is not an HFMDataConnection, metadata becomes null, which also clears
        /// Mapper.
        /// </summary>
        public override void InjectMetadata(HFMConnectionBase connection)
        {
            MetaData = (connection as HFMDataConnection)?.MetaData;
        }

        /// <summary>
        /// Builds a root node named after the connection, with one child per dimension, each filled
        /// from that dimension's cached tree. For the dimension Account, the node gets Id
        /// "hfm_RA_AccountHeader" and Type "hfm:AccountHeader". For Custom2, the Type is
        /// "hfm:CustomHeader".
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
         {
             var root = new TaxonomyNodeSlim();

             root.DisplayLabel = Name;
             root.Id = String.Format("hfm_{0}", Name);
             root.IsAbstract = false;
             root.IsUsable = false;
             root.Type = @"hfm:Adaptor>TypeIsConnection";

             foreach (var dimensionName in HFMConstants.Instance.Dimensions)
             {
                 var dimensionNode = new HfmDimensionNodeSlim(dimensionName, this);

                 dimensionNode.DisplayLabel = Mapper.GetDisplayLabel(dimensionName);
                 dimensionNode.Id = String.Format("hfm_{0}", GetDimensionHeader(dimensionName));
                 dimensionNode.IsAbstract = false;
                 dimensionNode.IsUsable = false;
                 dimensionNode.Type = String.Format("hfm:{0}", GetDimensionType(dimensionName));

                 var hfmType = Mapper.GetHFMType(dimensionName);
                 var customDimensionName = Mapper.GetCustomDimensionUniqueName(dimensionName);
                 // Non-custom dimensions get 0. Custom ones get the number parsed from their
                 // unique name.
                 var customDimensionNumber = (hfmType == HFMDimensionType.Custom ? GetCustomDimensionNumber(customDimensionName) : 0);

                 foreach (object item in GetTree(hfmType, customDimensionName))
                 {
                     // Custom items are tagged with their dimension number before conversion, so
                     // the converted nodes can tell which custom dimension they belong to.
                     if (hfmType == HFMDimensionType.Custom)
                     {
                         (item as CustomHFMMetadataCacheItem).CustomMemberType = customDimensionNumber;
                     }
                     dimensionNode.Children.Add(((IConvertToTaxonomyNodeSlim)item).ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm", GetDimensionType(dimensionName)), UniqueId));
                 }

                 root.Children.Add(dimensionNode);
             }

             return root;
         }

        /// <summary>
        /// Static because it is called in the constructor base-initializer calls, before the
        /// instance exists. It resolves the adaptor from the service locator to get its info.
        /// </summary>
        private static DataAdaptorInfo GetAdaptorInfo()
        {
            return ServiceLocator.Current.GetInstance<HFMDataAdaptor>().GetInfo();
        }

        /// <summary>
        /// Drops the first six characters and parses the rest as an integer, so "Custom3" gives 3.
        /// Input whose tail is not numeric makes int.Parse throw.
        /// </summary>
        private int GetCustomDimensionNumber(string customDimensionUniqName)
        {
            return int.Parse(customDimensionUniqName.Substring(6, customDimensionUniqName.Length - 6));
        }

        /// <summary>
        /// Every name starting with "Custom" collapses to "CustomHeader". Other names just get
        /// "Header" appended, so "Entity" gives "EntityHeader".
        /// </summary>
        private string GetDimensionType(string dimensionsName)
        {
            if (dimensionsName.StartsWith("Custom"))
            {
                dimensionsName = "Custom";
            }
            return String.Format("{0}Header", dimensionsName);
        }

        private string GetDimensionHeader(string dimensionsName)
        {
            return String.Format("RA_{0}Header", dimensionsName);
        }

        /// <summary>
        /// Two connections count as equal when the cluster, application and endpoint configuration
        /// values all match. A null other gives false.
        /// </summary>
        internal bool CheckConnectionEquals(HFMDataConnection other)
        {
            var result = false;
            if (other != null)
            {
                result = new[]
                    {
                        "ClusterName",
                        "ApplicationName",
                        "EndpointName"
                    }
                    .All(name => other.Configuration[name] == Configuration[name]);
            }
            return result;
        }
        /// <summary>
        /// Goes through the private copy constructor, unlike ShallowCopy.
        /// </summary>
        public override object Clone()
        {
            return new HFMDataConnection(this);
        }
    }
}
