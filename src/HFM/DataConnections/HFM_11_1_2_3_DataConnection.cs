/*
 * Exposes one HFM application's metadata cache to the rest of the program: it builds display trees
 * for each dimension, checks that the member paths saved in a data object still exist, asks the
 * web service adaptor whether a custom member is valid for an account, and turns the whole
 * connection into a taxonomy node tree. All metadata changes pass through the MetaData setter,
 * which rebuilds the mapper and empties the base class's DimensionTreeCache, so every
 * metadata-derived result follows the latest cache. Custom dimension keys come from the
 * fingerprint string, split on '~', which GenerateCustomDimensionMappings turns into CustomN keys
 * that validation later uses to find each custom path in a data object's configuration. Several
 * methods (GenerateTree, GetCustomDimensionID, GetCustomDimensionsHierarchy) read MetaData without
 * a HasMetaData guard, so metadata must be set before they are called.
 */
namespace HFM.DataConnections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Data;
    using global::Data.Interfaces;

    using HFM.Data.Interfaces;

    using DataAdaptors.Common.Contracts;
    using DataAdaptors.Common.Models;

    using Helpers;
    using static HFM.Helpers.Enums;
    using Common.Extensions;
    using HFM.Data;
    using HFM.HFM_11._1._2._3;
    using HFM.Mappers;
    using log4net;

    using CommonServiceLocator;

    using Models;

    using TaxonomyData;

    using TaxonomyData.Enums;

    using WebServiceAdaptor;

    /// <summary>
    /// The HFM 11.1.2.3 data connection.
    /// </summary>
    public sealed class HFM_11_1_2_3_DataConnection : HFMConnectionBase, IConvertToTaxonomyNodeSlim
    {
        /// <summary>
        /// Gets the fixed dimension names.
        /// </summary>
        private static readonly IReadOnlyCollection<string> FixedDimensionNames = new[] { "Account", "Entity", "View", "Period", "Year", "Scenario", "Value", "ICP" };

        /// <summary>
        /// The meta data.
        /// </summary>
        private IHfmApplicationMetadataCache metaData;

        /// <summary>
        /// Initializes a new instance of the <see cref="HFM_11_1_2_3_DataConnection" /> class.
        /// </summary>
        public HFM_11_1_2_3_DataConnection()
            : base(GetAdaptorInfo())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HFM_11_1_2_3_DataConnection"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public HFM_11_1_2_3_DataConnection(IGenericDataConnection connection)
            : base(connection, GetAdaptorInfo())
        {
        }

        /// <summary>
        /// Initializes the connection.
        /// </summary>
        public override void Initialize()
        {
            // Every initialized connection starts closed with its own new web service adaptor, so
            // DataObjectIsValid and IsCustomDimensionValidForAccount answer false until
            // ConnectionState becomes ApplicationOpen.
            Log = LogManager.GetLogger(typeof(HFM_11_1_2_3_DataConnection));
            ConnectionState = HFMConnectionState.ConnectionClosed;
            WebServiceAdaptor = new HFM_11_1_2_3_WebServiceAdaptor();
        }

        /// <summary>
        /// Gets or sets the meta data.
        /// </summary>
        /// <value>The meta data.</value>
        public IHfmApplicationMetadataCache MetaData
        {
            get
            {
                return this.metaData;
            }

            set
            {
                this.metaData = value;
                // The mapper is always bound to the current cache: a new metadata object gets a
                // new HFM_11_1_2_3_DataMapper, and a null cache leaves Mapper null, so
                // mapper-based calls such as GetMetaDataCacheItemFromTree must stay behind
                // HasMetaData.
                Mapper = (value != null) ? new HFM_11_1_2_3_DataMapper(this.metaData) : (IHfmDataMapper)null;
                // Cached dimension trees were built from the previous metadata, so they are
                // dropped on every assignment, even when the same object is assigned again.
                DimensionTreeCache.Clear();
            }
        }

        /// <summary>
        /// Clears the meta data.
        /// </summary>
        protected override void ClearMetadata()
        {
            // Going through the property rather than the field also clears the mapper and the
            // dimension tree cache.
            this.MetaData = null;
        }

        /// <summary>
        /// Sets the connection meta data.
        /// </summary>
        /// <param name="metadata">The meta data.</param>
        protected override void SetConnectionMetadata(object metadata)
        {
            // The 'as' cast turns any object that is not an IHfmApplicationMetadataCache into
            // null, which has the same effect as ClearMetadata.
            this.MetaData = (metadata as IHfmApplicationMetadataCache);
        }

        /// <summary>
        /// Whether or not this connection uses a FingerPrint to name the dimensions or a Dimension Mapping file.
        /// </summary>
        /// <returns></returns>
        public override bool IsCheckFingerPrint()
        {
            // This connection always names its dimensions from the fingerprint, which
            // GenerateCustomDimensionMappings splits into Custom1, Custom2 and so on.
            return true;
        }

        /// <summary>
        /// Gets the type of the custom dimension item.
        /// </summary>
        /// <param name="dimensionUniqName">Name of the dimension unique.</param>
        /// <returns></returns>
        internal override HFMCustomItemType GetCustomDimensionItemType(string dimensionUniqName)
        {
            // The answer is the same CustomX kind for every custom dimension, whatever name is
            // passed.
            return HFMCustomItemType.CustomX;
        }

        /// <summary>
        /// Gets the custom dimensions hierarchy.
        /// </summary>
        /// <returns></returns>
        internal override Dictionary<string, IEnumerable<object>> GetCustomDimensionsHierarchy()
        {
            // Entries are keyed by the custom dimension's Name, and Dictionary.Add throws
            // ArgumentException if two custom dimensions share a name.
            Dictionary<string, IEnumerable<object>> customDimHierarchy = new Dictionary<string, IEnumerable<object>>();

            foreach (IHfmCustomDimension customDimension in this.MetaData.CustomDimensions)
            {
                customDimHierarchy.Add(customDimension.Name,
                    HFMHelper.GenerateTree(customDimension.Members, "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png", HFMItemType.HFM11123MetaDataItem));
            }

            return customDimHierarchy;
        }

        /// <summary>
        /// Gets the custom dimension names and unique names.
        /// </summary>
        /// <returns></returns>
        internal override Dictionary<string, string> GetCustomDimensionNamesAndUniqueNames()
        {
            if (!HasMetaData())
                return new Dictionary<string, string>();

            // The map goes from Alias to Name, which is the pair ToTaxonomyNodeSlim uses for
            // header labels and tree lookups; ToDictionary throws if two custom dimensions share
            // an alias.
            return MetaData.CustomDimensions.ToDictionary(item => item.Alias, item => item.Name);
            
        }

        /// <summary>
        /// Gets the metadata cache item from tree.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="accountHierarchy">The tree.</param>
        /// <returns></returns>
        internal override CustomHFMAccountCacheItem GetAccountCacheItemFromTree(string path, IEnumerable<object> accountHierarchy)
        {
            if (!HasMetaData())
                return null;

            // Cast throws InvalidCastException if the hierarchy holds anything other than
            // CustomHFMAccountCacheItem, so only account trees may be passed here.
            var accCacheTree = accountHierarchy.Cast<CustomHFMAccountCacheItem>().ToList();

            // The path is resolved against the complete account member list, not only the members
            // already present in the tree.
            return HFMHelper.TryGetCustomAccountCacheItemFromTree(path, accCacheTree, MetaData.Account.ToList());
        }

        /// <summary>
        /// Gets the metadata cache item from tree.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="dimensionHierarchy">The tree.</param>
        /// <param name="type">The type.</param>
        /// <param name="customDimensionUniqueName">Name of the custom dimension unique.</param>
        /// <returns></returns>
        internal override CustomHFMMetadataCacheItem GetMetaDataCacheItemFromTree(string path, IEnumerable<object> dimensionHierarchy, HFMDimensionType type, string customDimensionUniqueName)
        {
            if (!HasMetaData())
                return null;

            // Items must be CustomHFMMetadataCacheItem, while the candidate members come from the
            // mapper for the given dimension type and, for custom dimensions, the given unique
            // name.
            var metaCacheTree = dimensionHierarchy.Cast<CustomHFMMetadataCacheItem>().ToList();
            var cacheItems = Mapper.GetCacheItems(type, customDimensionUniqueName).Cast<IHfmMetadataItem>().ToList();
            Mapper.GetImageSource(type);
            return HFMHelper.TryGetCustomMetadataCacheItemFromTree(path, metaCacheTree, cacheItems);
        }

        /// <summary>
        /// Checks if member exists with a specific label in the specific dimension.
        /// </summary>
        /// <param name="dimensionType"></param>
        /// <param name="findByLabel"></param>
        /// <returns></returns>
        internal override bool CheckMemberExists(HFMDimensionType dimensionType, string findByLabel)
        {
            // Without metadata no member can be found, so the answer is false whatever the
            // dimension.
            if (!HasMetaData())
                return false;

            // Each dimension type is checked against its own member list in the metadata cache,
            // using an exact lookup by label.
            switch (dimensionType)
            {
                case HFMDimensionType.Account:
                    return HFMHelper.FindByLabel(MetaData.Account, findByLabel) != null;
                case HFMDimensionType.Custom:
                    return HFMHelper.FindByLabel(GetCustomDimensionMembers(string.Empty), findByLabel) != null;
                case HFMDimensionType.Entity:
                    return HFMHelper.FindByLabel(MetaData.Entities, findByLabel) != null;
                case HFMDimensionType.Period:
                    return HFMHelper.FindByLabel(MetaData.Periods, findByLabel) != null;
                case HFMDimensionType.Year:
                    return HFMHelper.FindByLabel(MetaData.Years, findByLabel) != null;
                case HFMDimensionType.Scenario:
                    return HFMHelper.FindByLabel(MetaData.Scenarios, findByLabel) != null;
                case HFMDimensionType.View:
                    return HFMHelper.FindByLabel(MetaData.Views, findByLabel) != null;
                case HFMDimensionType.Value:
                    return HFMHelper.FindByLabel(MetaData.Values, findByLabel) != null;
                case HFMDimensionType.Icp:
                    return HFMHelper.FindByLabel(MetaData.ICPs, findByLabel) != null;
                // Dimension types not listed here always report that the member does not exist.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Generates the tree.
        /// </summary>
        /// <param name="hfmDimensionType">Type of the HFM dimension.</param>
        /// <param name="customDimUniqueName">Name of the custom dimension unique.</param>
        /// <returns></returns>
        internal override IReadOnlyCollection<object> GenerateTree(HFMDimensionType hfmDimensionType, string customDimUniqueName)
        {
            // Account members go through GenerateAccountTree and all other dimensions through
            // GenerateTree, each with its own pack URI image and item type; custom dimensions are
            // found by unique name.
            switch (hfmDimensionType)
            {
                case HFMDimensionType.Account:
                    return HFMHelper.GenerateAccountTree(MetaData.Account, "pack://application:,,,/GalveRia.HFM;component/Images/HfmAccount.png", HFMItemType.HFM11123AccountItem);
                case HFMDimensionType.Custom:
                    return this.GenerateTreeForCustomDimension(customDimUniqueName);
                case HFMDimensionType.Entity:
                    return HFMHelper.GenerateTree(MetaData.Entities, "pack://application:,,,/GalveRia.HFM;component/Images/HfmEntity.png", HFMItemType.HFM11123MetaDataItem);
                case HFMDimensionType.Period:
                    return HFMHelper.GenerateTree(MetaData.Periods, "pack://application:,,,/GalveRia.HFM;component/Images/HfmPeriod.png", HFMItemType.HFM11123MetaDataItem);
                case HFMDimensionType.Year:
                    return HFMHelper.GenerateTree(MetaData.Years, "pack://application:,,,/GalveRia.HFM;component/Images/HfmYear.png", HFMItemType.HFM11123MetaDataItem);
                case HFMDimensionType.Scenario:
                    return HFMHelper.GenerateTree(MetaData.Scenarios, "pack://application:,,,/GalveRia.HFM;component/Images/HfmScenario.png", HFMItemType.HFM11123MetaDataItem);
                case HFMDimensionType.View:
                    return HFMHelper.GenerateTree(MetaData.Views, "pack://application:,,,/GalveRia.HFM;component/Images/HfmView.png", HFMItemType.HFM11123MetaDataItem);
                case HFMDimensionType.Value:
                    return HFMHelper.GenerateTree(MetaData.Values, "pack://application:,,,/GalveRia.HFM;component/Images/HfmValue.png", HFMItemType.HFM11123MetaDataItem);
                case HFMDimensionType.Icp:
                    return HFMHelper.GenerateTree(MetaData.ICPs, "pack://application:,,,/GalveRia.HFM;component/Images/HfmIcp.png", HFMItemType.HFM11123MetaDataItem);
                default:
                    // Unknown dimension types give an empty list rather than null, so callers can
                    // enumerate the result without a null check.
                    return new List<object>();

            }
        }

        /// <summary>
        /// Gets the custom dimension identifier.
        /// </summary>
        /// <param name="customdimensionUniqName">Name of the customdimension unique.</param>
        /// <returns></returns>
        internal override int GetCustomDimensionID(string customdimensionUniqName)
        {
            // The match on Name is exact and case-sensitive, so "Custom1" and "custom1" are
            // different dimensions.
            var customDim = MetaData.CustomDimensions.FirstOrDefault(cu => cu.Name == customdimensionUniqName);

            // -1 means no custom dimension has that name; for example, an unknown name passes -1
            // on to IsCustomDimensionValidForAccount.
            return customDim?.Id ?? -1;
        }

        /// <summary>
        /// Gets the first valid path for item by identifier for custom dimensions.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="customDimensionUniqName">Name of the custom dimension unique.</param>
        /// <returns></returns>
        internal override string GetFirstValidPathForItemByIdForCustomDimensions(int id, string customDimensionUniqName)
        {
            // An unknown custom dimension name gives an empty member list, so the helper searches
            // nothing.
            return HFMHelper.GetFirstValidPathForItemById(id, GetCustomDimensionMembers(customDimensionUniqName));
        }

        /// <summary>
        /// Does the configuration finger print matched.
        /// </summary>
        /// <param name="otherFingerPrint">The other finger print.</param>
        /// <returns></returns>
        public override bool DoesConfigFingerPrintMatched(string otherFingerPrint)
        {
            // Fingerprints are compared ordinally and case-insensitively, so "Account~Entity"
            // matches "ACCOUNT~entity"; a missing Configuration or missing FingerPrint key always
            // gives false.
            return Configuration != null && Configuration.ContainsKey("FingerPrint") && string.Equals(Configuration["FingerPrint"], otherFingerPrint, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Generates the custom dimension mappings.
        /// </summary>
        public override void GenerateCustomDimensionMappings()
        {
            // The fingerprint's '~'-separated names are filtered against the eight fixed names,
            // ignoring case, and whatever is left counts as a custom dimension, in fingerprint
            // order.
            var customDimensions = GetDimensionsFromFingerPrint(FingerPrint).Where(dimension => !FixedDimensionNames.Contains(dimension, StringComparer.OrdinalIgnoreCase));

            // The mappings are cleared first, so calling this again after the fingerprint changes
            // replaces the old keys instead of adding to them.
            CustomDimensionMappings.Clear();
            var dimensionCount = 1;
            foreach (string customDimension in customDimensions)
            {
                // Numbering starts at 1 in fingerprint order; for example,
                // "Account~Product~Entity~Market" gives Custom1 = Product and Custom2 = Market.
                CustomDimensionMappings.Add(string.Format("Custom{0}", dimensionCount++), customDimension);
            }
        }

        /// <summary>
        /// Datas the object is valid.
        /// </summary>
        /// <param name="completeDataObject">The complete data object.</param>
        /// <returns></returns>
        public override bool DataObjectIsValid(IGenericDataObject completeDataObject)
        {
            if (!HasMetaData())
                return false;

            // A data object is valid only if every required path is filled, the application is
            // open, and every path's last label still names a member in the metadata.
            var valid = true;
            var customDimensionPathKeys = new List<string>();
            // Each custom dimension's configuration key comes from CustomDimensionMappings, so the
            // mappings must already be generated or the keys will not match what was saved in the
            // data object.
            MetaData.CustomDimensions.ToList().ForEach(dim =>
            {
                var pathKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, dim.Name, CustomDimensionMappings);
                customDimensionPathKeys.Add(pathKey);
            });

            // The blank-path check runs first because it needs no open application, and because
            // the member lookups that follow read the last label of each path.
            if (IsEmptyPathFound(completeDataObject, customDimensionPathKeys))
            {
                valid = false;
            }
            else if (ConnectionState == HFMConnectionState.ApplicationOpen)
            {
                // Member lookups run only while the application is open.
                if (IsItemNotFound(completeDataObject))
                {
                    valid = false;
                }
            }
            else
            {
                // A connection that is not open cannot confirm anything, so the data object is
                // treated as invalid.
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Determines whether [is custom dimension valid for account] [the specified account identifier].
        /// </summary>
        /// <param name="accountId">The account identifier.</param>
        /// <param name="dimensionUniqueName">Name of the dimension unique.</param>
        /// <param name="customMemberInfo">The custom member information.</param>
        /// <returns></returns>
        internal override bool IsCustomDimensionValidForAccount(int accountId, string dimensionUniqueName, HfmPovInfo customMemberInfo)
        {
            // The service is never called unless the application is open.
            if (ConnectionState != HFMConnectionState.ApplicationOpen)
            {
                return false;
            }
            // An unknown dimension name gives an id of -1, which is passed to the web service
            // unchanged.
            int customDimensionId = this.GetCustomDimensionID(dimensionUniqueName);
            var cusDim = new HfmPovInfo(customDimensionId, dimensionUniqueName);

            try
            {
                return WebServiceAdaptor.IsCustomDimensionValidForAccount(accountId, cusDim, customMemberInfo);
            }
            catch (Exception ex)
            {
                // Any exception from the service is logged and the connection is marked closed, so
                // later calls here and in DataObjectIsValid return false until the connection is
                // reopened.
                Log.ErrorFormat($"Error during IsCustomDimensionValidForAccount() : {ex}");
                ConnectionState = HFMConnectionState.ConnectionClosed;

                return false;
            }
        }

        /// <summary>
        /// Gets the cell texts.
        /// </summary>
        /// <returns></returns>
        internal override List<CellTextInfo> GetCellTexts()
        {
            // The default cell text always comes first, even without metadata; each metadata label
            // is added after it with an empty value.
            var cellTextsList = new List<CellTextInfo> { CellTextInfo.DefaultCellTextInfo(string.Empty) };

            if (HasMetaData())
            {
                cellTextsList.AddRange(from cellText in MetaData.Labels select new CellTextInfo() { Name = cellText, Value = string.Empty });
            }

            return cellTextsList;
        }

        /// <summary>
        /// Gets the empty cell data.
        /// </summary>
        /// <returns></returns>
        protected override object GetEmptyCellData()
        {
            // An empty cell has a new blank ValueItem and no cell texts.
            return new HfmPovResult(new ValueItem(), new List<CellTextInfo>());
        }

        /// <summary>
        /// Shallows the copy.
        /// </summary>
        /// <returns></returns>
        public override HFMConnectionBase ShallowCopy()
        {
            // The copy gets its own copy of the web service adaptor but shares the same metadata
            // and mapper objects; setting the field directly skips the MetaData setter, so the
            // mapper is not rebuilt and the copy's tree cache is not cleared.
            var connection = new HFM_11_1_2_3_DataConnection
            {
                WebServiceAdaptor = WebServiceAdaptor.ShallowCopy(),
                metaData = metaData,
                Mapper = Mapper,
                ConnectionState = ConnectionState,
                FingerPrint = FingerPrint
            };

            // Mappings and cached trees are copied in after construction, so the copy can build
            // trees and validate data objects without repeating this work.
            connection.CustomDimensionMappings.AddRange(CustomDimensionMappings);
            connection.DimensionTreeCache.Inject(DimensionTreeCache);
            connection.InjectFrom(this);
            // Login info is set last, after InjectFrom has copied the remaining properties from
            // this instance.
            connection.SetLoginInfo(LoginInfo);

            return connection;
        }

        /// <summary>
        /// Injects the metadata.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public override void InjectMetadata(HFMConnectionBase connection)
        {
            // Any connection that is not this type, or is null, gives null here, which clears this
            // connection's metadata.
            this.MetaData = (connection as HFM_11_1_2_3_DataConnection)?.MetaData;
        }

        /// <summary>
        /// Froms the generic data connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public static HFM_11_1_2_3_DataConnection FromGenericDataConnection(IGenericDataConnection connection)
        {
            // An instance that is already this type is returned as it is; any other connection is
            // wrapped in a new instance built from it.
            return (connection as HFM_11_1_2_3_DataConnection) ?? new HFM_11_1_2_3_DataConnection(connection);
        }

        /// <summary>
        /// Convert the current connection into a TaxonomyNodeSlim object
        /// </summary>
        /// <returns></returns>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            // The root stands for the connection itself; it is neither usable nor abstract, and
            // its Id is built from the connection Name.
            var root = new TaxonomyNodeSlim
            {
                DisplayLabel = Name,
                Id = $"hfm11123_{Name}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:Adaptor>TypeIsConnection"
            };

            // Header nodes are added in this order: Account, one per custom dimension, Entity,
            // Year, Period, Value, Scenario, View, ICP, then cell texts.
            Hfm_11_1_2_3_DimensionNodeSlim accountHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFMDataConnectionAccountText,
                Id = $"hfm11123_{"RA_AccountHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:AccountHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.Account, string.Empty))
            {
                // Account tree items are cast to CustomHFMAccountCacheItem, while every other
                // dimension below is cast to CustomHFMMetadataCacheItem; a tree holding the other
                // kind throws InvalidCastException.
                var hfmMember = (CustomHFMAccountCacheItem)member;
                // Each child gets the "hfm11123" prefix, its header name and this connection's
                // UniqueId, so members with the same name in different connections get different
                // nodes.
                accountHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "AccountHeader"), UniqueId));
            }

            root.Children.Add(accountHeaderNode);

            var customIndex = 1;
            // Each custom header is labelled with the alias, and its tree is looked up by unique
            // name; every custom header shares the same Id and differs only by the unique name in
            // its Type.
            foreach (var customCaption in GetCustomDimensionNamesAndUniqueNames())
            {

                Hfm_11_1_2_3_DimensionNodeSlim customHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
                {
                    DisplayLabel = customCaption.Key,
                    Id = "hfm11123_RA_CustomHeader",
                    IsAbstract = false,
                    IsUsable = false,
                    Type = "hfm11123:CustomHeader_" + customCaption.Value
                };

                var members = GetTree(HFMDimensionType.Custom, customCaption.Value);
                // A missing custom tree leaves the header in place with no children.
                if (members != null)
                {
                    foreach (var member in members)
                    {
                        var hfmMember = (CustomHFMMetadataCacheItem)member;
                        customHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "CustomHeader_" + customCaption.Value), UniqueId));
                    }
                }

                customIndex++;

                root.Children.Add(customHeaderNode);
            }

            Hfm_11_1_2_3_DimensionNodeSlim entityHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionEntityText,
                Id = $"hfm11123_{"RA_EntityHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:EntityHeader"
            };

            // Entity, Year, Period, Value, Scenario, View and ICP each follow the same steps as
            // accounts: build the header, convert every tree item under that header's prefix, then
            // attach the header to the root.
            foreach (var member in this.GetTree(HFMDimensionType.Entity, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                entityHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "EntityHeader"), UniqueId));
            }

            root.Children.Add(entityHeaderNode);

            Hfm_11_1_2_3_DimensionNodeSlim yearHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionYearText,
                Id = $"hfm11123_{"RA_YearHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:YearHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.Year, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                yearHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "YearHeader"), UniqueId));
            }

            root.Children.Add(yearHeaderNode);

            Hfm_11_1_2_3_DimensionNodeSlim periodHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionPeriodText,
                Id = $"hfm11123_{"RA_PeriodHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:PeriodHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.Period, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                periodHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "PeriodHeader"), UniqueId));
            }

            root.Children.Add(periodHeaderNode);


            Hfm_11_1_2_3_DimensionNodeSlim valueHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionValueText,
                Id = $"hfm11123_{"RA_ValueHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:ValueHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.Value, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                valueHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "ValueHeader"), UniqueId));
            }

            root.Children.Add(valueHeaderNode);

            Hfm_11_1_2_3_DimensionNodeSlim scenarioHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionScenarioText,
                Id = $"hfm11123_{"RA_ScenarioHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:ScenarioHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.Scenario, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                scenarioHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "ScenarioHeader"), UniqueId));
            }

            root.Children.Add(scenarioHeaderNode);

            Hfm_11_1_2_3_DimensionNodeSlim viewHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionViewText,
                Id = $"hfm11123_{"RA_ViewHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:ViewHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.View, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                viewHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "ViewHeader"), UniqueId));
            }

            root.Children.Add(viewHeaderNode);

            Hfm_11_1_2_3_DimensionNodeSlim icpHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionICPText,
                Id = $"hfm11123_{"RA_ICPHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:ICPHeader"
            };

            foreach (var member in this.GetTree(HFMDimensionType.Icp, string.Empty))
            {
                var hfmMember = (CustomHFMMetadataCacheItem)member;
                icpHeaderNode.Children.Add(hfmMember.ToTaxonomyNodeSlim(new KeyValuePair<string, string>("hfm11123", "ICPHeader"), UniqueId));
            }

            root.Children.Add(icpHeaderNode);

            Hfm_11_1_2_3_DimensionNodeSlim cellTextHeaderNode = new Hfm_11_1_2_3_DimensionNodeSlim(this)
            {
                DisplayLabel = Properties.Resources.HFM11123DataConnectionCellTextText,
                Id = $"hfm11123_{"RA_CellTextHeader"}",
                IsAbstract = false,
                IsUsable = false,
                Type = "hfm11123:CellTextHeader"
            };

            // Cell texts come from GetCellTexts rather than from a dimension tree, so the default
            // entry is always present even without metadata.
            foreach (var member in this.GetCellTexts())
            {
                // The name and UniqueId are both part of the node, joined by '#'; for a cell text
                // "Notes" on a connection with UniqueId "u1" the Type is
                // "hfm11123:CellTextField:Notes#u1".
                var type = $"hfm11123:CellTextField:{member.Name}#{UniqueId}";
                var id = $"hfm11123_CellTextField:{member.Name}#{UniqueId}";

                // Unlike the header nodes, cell text leaves are usable duration items.
                var memberNode = new MemberNodeSlim()
                {
                    DisplayLabel = member.Name,
                    Type = type,
                    Id = id,
                    IsUsable = true,
                    IsAbstract = false,
                    PeriodType = PeriodType.Duration,
                    SubstitutionGroup = SubstitutionGroupType.Item
                };

                cellTextHeaderNode.Children.Add(memberNode);
            }

            root.Children.Add(cellTextHeaderNode);

            return root;
        }

        private static DataAdaptorInfo GetAdaptorInfo()
        {
            // Both constructors call this, so the service locator must be able to resolve
            // HFM_11_1_2_3_DataAdaptor before any connection is created.
            return ServiceLocator.Current.GetInstance<HFM_11_1_2_3_DataAdaptor>().GetInfo();
        }

        private static IReadOnlyCollection<string> GetDimensionsFromFingerPrint(string fingerPrint)
        {
            // Names stay in fingerprint order; a null fingerprint throws NullReferenceException
            // here.
            return fingerPrint.Split('~');
        }

        private IReadOnlyCollection<IHfmMetadataItem> GetCustomDimensionMembers(string customDimensionUniqueName)
        {
            // An exact name match; an unknown name gives an empty list instead of null.
            var customDimension = MetaData.CustomDimensions.FirstOrDefault(cu => cu.Name == customDimensionUniqueName);
            return customDimension?.Members ?? new List<IHfmMetadataItem>();
        }

        private IReadOnlyCollection<object> GenerateTreeForCustomDimension(string customDimUniqueName)
        {
            var customDimension = MetaData.CustomDimensions.FirstOrDefault(cD => cD.Name == customDimUniqueName);

            // Members are copied into a list of objects before the generic tree helper is called;
            // an unknown name gives an empty tree.
            var members = customDimension?.Members ?? new List<IHfmMetadataItem>();
            return HFMHelper.GenerateTree(members.ToList<object>(), "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png", HFMItemType.HFM11123MetaDataItem);
        }

        private bool IsItemNotFound(IGenericDataObject completeDataObject)
        {
            // The checks stop at the first missing member, in this order: account, each custom
            // dimension, then period, year, value, scenario, view, ICP and entity.
            return
                this.IsAccountItemNotFound(completeDataObject) ||
                MetaData.CustomDimensions.Any(d => IsCustomDimensionItemNotFound(completeDataObject, d)) ||
                IsItemNotFound(completeDataObject, MetaData.Periods, HfmPov.Period) ||
                IsItemNotFound(completeDataObject, MetaData.Years, HfmPov.Year) ||
                IsItemNotFound(completeDataObject, MetaData.Values, HfmPov.Value) ||
                IsItemNotFound(completeDataObject, MetaData.Scenarios, HfmPov.Scenario) ||
                IsItemNotFound(completeDataObject, MetaData.Views, HfmPov.View) ||
                IsItemNotFound(completeDataObject, MetaData.ICPs, HfmPov.Icp) ||
                IsItemNotFound(completeDataObject, MetaData.Entities, HfmPov.Entity);
        }

        private bool IsAccountItemNotFound(IGenericDataObject completeDataObject)
        {
            // Only the last label of the stored path is checked; for a path whose labels end in
            // "Sales", only "Sales" has to exist among the accounts.
            var label = completeDataObject.Configuration[HfmPov.Account.DataObjectPath].GetLabelsFromPath().Last();
            return HFMHelper.FindByLabel(MetaData.Account, label) == null;
        }

        private bool IsCustomDimensionItemNotFound(IGenericDataObject completeDataObject, IHfmCustomDimension customDimension)
        {
            var pathKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, customDimension.Name, CustomDimensionMappings);
            // The configuration key is built the same way as in DataObjectIsValid, so it matches
            // the key that IsEmptyPathFound has already confirmed is not blank.
            var label = completeDataObject.Configuration[pathKey].GetLabelsFromPath().Last();
            return HFMHelper.FindByLabel(customDimension.Members, label) == null;
        }

        private bool IsItemNotFound(IGenericDataObject completeDataObject, IEnumerable<IHfmMetadataItem> dimension, HfmPov pov)
        {
            // The pov's DataObjectPath names the configuration entry that holds this dimension's
            // path.
            var label = completeDataObject.Configuration[pov.DataObjectPath].GetLabelsFromPath().Last();
            return HFMHelper.FindByLabel(dimension, label) == null;
        }

        private bool IsEmptyPathFound(IGenericDataObject completeDataObject, IEnumerable<string> customDimensionPathKeys)
        {
            // A blank connection id, a blank path for any fixed pov, or a blank path for any
            // custom dimension makes the object incomplete; custom keys are read with TryGetValue,
            // so a missing mapping counts as blank.
            return string.IsNullOrWhiteSpace(completeDataObject.Configuration["ConnectionId"]) ||
                   HfmPov.All.Any(pov => string.IsNullOrWhiteSpace(completeDataObject.Configuration[pov.DataObjectPath])) ||
                   customDimensionPathKeys.Any(pathKey => string.IsNullOrWhiteSpace(completeDataObject.Configuration.TryGetValue(pathKey)));
        }

        /// <summary>
        /// Determines whether [is line item connection equals] [the specified HFM line item data connection].
        /// </summary>
        /// <param name="other">The HFM line item data connection.</param>
        /// <returns></returns>
        internal bool CheckConnectionEquals(HFM_11_1_2_3_DataConnection other)
        {
            // Two connections count as equal when they share endpoint, cluster and application
            // name (ordinal string ==); metadata, state and login info are not compared.
            return other != null && other.EndpointName == EndpointName && other.ClusterName == ClusterName && other.ApplicationName == ApplicationName;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Unlike ShallowCopy, the clone assigns MetaData through the property, so it gets a
            // new mapper and an empty tree cache; InjectHfmPropertiesFrom then copies the
            // HFM-specific properties.
            var clone = new HFM_11_1_2_3_DataConnection(this) { MetaData = this.MetaData };
            clone.InjectHfmPropertiesFrom(this);
            return clone;
        }
    }
}
