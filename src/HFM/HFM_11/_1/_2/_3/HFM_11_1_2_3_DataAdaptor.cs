/*
 * Connects tagged document values to a source reached through an HFM_11_1_2_3_DataConnection and
 * builds the data objects that hold the source coordinates of each tag. GetDataTagDataObject reads
 * a type string of the form prefix, '#', path, '#', connection id. It resolves the connection,
 * writes the matching dimension path into the data object's configuration and, on request, reads
 * the cell value. GetMappedValueDataObjects works on a clone and fills any coordinate left empty,
 * using the connection's point-of-view settings and the document's entity, period and unit
 * mappings. The internal helpers build refresh-links items and validated read-value objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enums;
using Data;
using global::Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common;
using DataAdaptors.Common.Contracts;
using DocumentSegments.Contracts;
using EnsureThat;
using HFM.BaseClasses;
using HFM.Constants;
using HFM.Data.Interfaces;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;

namespace HFM.HFM_11._1._2._3
{
    /// <summary>
    /// Adaptor for one connection type. Menu order, connection provider type, resource path and the
    /// "hfm11123" prefix are fixed per instance, and that prefix matches the type-string prefixes
    /// parsed in GetDimensionType and GetDataTagDataObject.
    /// </summary>
    [LicensedAdaptor]
    public class HFM_11_1_2_3_DataAdaptor : HFMDataAdaptorBase
    {
        /// <summary>
        /// The two view-model factories are invoked on every Get*ConfigurationViewModel call, so
        /// each call returns whatever instance the factory supplies rather than a cached one.
        /// </summary>
        private readonly Func<HFM_11_1_2_3_MultiAdaptorConfigurationViewModel> _hfm_11_1_2_3_MultiAdaptorConfigurationViewModelFactory;
        private readonly Func<HFM_11_1_2_3_DataAdaptorConfigurationViewModel> _hfm_11_1_2_3_DataAdaptorConfigurationViewModelFactory;
        /// <summary>
        /// Gives the short container name placed on refresh-links action items in
        /// CreateRefreshLinksItem.
        /// </summary>
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// Invoked once per RefreshLinksValues call, so each refresh runs on a service instance
        /// obtained at that moment.
        /// </summary>
        private readonly Func<IHfm11123RefreshLinksService> _hfm11123RefreshLinksServiceFactory;

        /// <summary>
        /// Load the Reporting Adaptor
        /// </summary>
        /// <param name="hfm11123MultiAdaptorConfigurationViewModelFactory"></param>
        /// <param name="hfm11123DataAdaptorConfigurationViewModelFactory"></param>
        /// <param name="genericDataObjectFactory"></param>
        /// <param name="dataService"></param>
        /// <param name="mappingService"></param>
        /// <param name="validationService"></param>
        /// <param name="segmentHierarchyService"></param>
        /// <param name="ratDocumentsRepository"></param>
        /// <param name="anchorPositionService"></param>
        /// <param name="tagAnchorNamingService"></param>
        /// <param name="hfm11123RefreshLinksServiceFactory"></param>
        public HFM_11_1_2_3_DataAdaptor(
            Func<HFM_11_1_2_3_MultiAdaptorConfigurationViewModel> hfm11123MultiAdaptorConfigurationViewModelFactory,
            Func<HFM_11_1_2_3_DataAdaptorConfigurationViewModel> hfm11123DataAdaptorConfigurationViewModelFactory,
            IGenericDataObjectFactory genericDataObjectFactory,
            IDataService dataService,
            IMappingService mappingService,
            IValidationService validationService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService,
            ITagAnchorNamingService tagAnchorNamingService,
            Func<IHfm11123RefreshLinksService> hfm11123RefreshLinksServiceFactory)
            : base(genericDataObjectFactory, dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            // Only the four dependencies this class keeps are checked here; the rest go straight
            // to the base constructor.
            Ensure.That(hfm11123MultiAdaptorConfigurationViewModelFactory,
                nameof(hfm11123MultiAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(hfm11123DataAdaptorConfigurationViewModelFactory,
                nameof(hfm11123DataAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();
            Ensure.That(hfm11123RefreshLinksServiceFactory, nameof(hfm11123RefreshLinksServiceFactory)).IsNotNull();

            // The fields are assigned only after every check passes, so a partly built adaptor
            // never holds a null factory.
            _hfm_11_1_2_3_MultiAdaptorConfigurationViewModelFactory = hfm11123MultiAdaptorConfigurationViewModelFactory;
            _hfm_11_1_2_3_DataAdaptorConfigurationViewModelFactory = hfm11123DataAdaptorConfigurationViewModelFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            _hfm11123RefreshLinksServiceFactory = hfm11123RefreshLinksServiceFactory;
        }

        /// <summary>
        /// Get the connection type name
        /// </summary>
        public override string ConnectionTypeName { get; } = HFM_11_1_2_3_ConnectionProvider.ConnectionType;

        /// <summary>
        /// Get the connection type display name
        /// </summary>
        public override string ConnectionTypeDisplayName { get; } = HFM_11_1_2_3_ConnectionProvider.ConnectionType + "+";

        /// <summary>
        /// Gets the display order.
        /// Controls the order shown in menus
        /// </summary>
        public override DataAdaptorOrder DisplayOrder { get; } = DataAdaptorOrder.HFM_11_1_2_3;

        /// <summary>
        /// Gets the connection provider.
        /// </summary>
        public override Type ConnectionProviderType { get; } = typeof(HFM_11_1_2_3_ConnectionProvider);

        /// <summary>
        /// Gets the adaptor prefix
        /// </summary>
        protected override string AdaptorPrefix { get; } = "hfm11123";

        /// <summary>
        /// Gets the adaptor resources.
        /// </summary>
        protected override string AdaptorResources { get; } = "/GalveRia.Professional;component/src/HFM/AdaptorResources_11_1_2_3.xaml";

        /// <summary>
        /// Get a single configuration view model
        /// </summary>
        /// <returns>Single configuration view model</returns>
        public override ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            // Calls the injected factory each time instead of holding an instance.
            return _hfm_11_1_2_3_DataAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Get a multi configuration view model
        /// </summary>
        /// <returns>Multiconfiguration view model</returns>
        public override IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            // Same pattern as the single view model: one factory call per request.
            return _hfm_11_1_2_3_MultiAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Add the configuration keys for a data object
        /// </summary>
        /// <param name="dataObject">Data object</param>
        protected override void AddConfigurationKeys(IGenericDataObject dataObject)
        {
            // Seeds every configuration key the adaptor uses with an empty value, so later code
            // can read them by indexer. For example, CellTextOption is read in
            // GetValueBasedOnDataObjectConfiguration and the POV paths are read in
            // GetMappedValueDataObjects.
            dataObject.Configuration.Add("ConnectionId", "");
            // Path keys come from the shared constants singleton for this connection type, so
            // adding a dimension path there adds it to every new data object.
            foreach (var pathConfig in HFMConstantsBase<HFM_11_1_2_3_Constants>.Instance.ConfigurationPaths)
            {
                dataObject.Configuration.Add(pathConfig, "");
            }

            // Label keys are seeded the same way, each with an empty value.
            foreach (var labelConfig in HFMConstantsBase<HFM_11_1_2_3_Constants>.Instance.ConfigurationLabels)
            {
                dataObject.Configuration.Add(labelConfig, "");
            }

            // An empty CellTextOption means the numeric formatted value is read rather than a
            // cell-text field; see GetValueBasedOnDataObjectConfiguration.
            dataObject.Configuration.Add("CellTextOption", string.Empty);
        }

        /// <summary>
        /// Connection factory
        /// </summary>
        /// <param name="genericConnection">Connection</param>
        /// <returns>HFM Connection</returns>
        protected override HFMConnectionBase ConnectionFactory(IGenericDataConnection genericConnection)
        {
            // Wraps the generic connection in the typed connection for this adaptor so the base
            // class can use typed metadata and cell access.
            return new HFM_11_1_2_3_DataConnection(genericConnection);
        }

        /// <summary>
        /// Set the default connection
        /// </summary>
        /// <param name="returnObj">Data object to be updated</param>
        /// <param name="connections">Connections</param>
        /// <returns>Updated data object</returns>
        public override IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            // Delegates to the generic base helper, with the typed connection class as the type
            // argument for this adaptor.
            return SetDefaultConnection<HFM_11_1_2_3_DataConnection>(returnObj, connections);
        }

        /// <summary>
        /// Refreshes the links values.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="statusItem">The status item.</param>
        /// <param name="anchorIdsToPerformRefreshLinksOn">The anchor ids to perform refresh links on.</param>
        /// <returns>All Refresh Links Items</returns>
        public override IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document,
            ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            // Hands this adaptor to the refresh service along with the document and anchor ids.
            // The ref status item is passed on as a plain argument, so the service cannot replace
            // the caller's variable.
            return _hfm11123RefreshLinksServiceFactory().RefreshLinksValues(this, document, statusItem, anchorIdsToPerformRefreshLinksOn);
        }

        /// <summary>
        /// Gets the data tag data object.
        /// </summary>
        /// <param name="type">The name.</param>
        /// <param name="text">The text.</param>
        /// <param name="document">The document.</param>
        /// <param name="taggingContext">The tagging context.</param>
        /// <param name="tagAnchor">Tag Anchor</param>
        /// <param name="updateValue">Should update value</param>
        /// <returns>Generic data object</returns>
        public override IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document,
            TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            // The anchor's existing data object may be null, for example when a new tag is being
            // created.
            var dataObject = tagAnchor?.Data;
            // Classifies the type string by prefix; cell-text types match no prefix and give null
            // here.
            var dimensionOption = GetDimensionType(type);
            IGenericDataObject newDataObject = null;
            // An account header gets a fresh data object up front. It is filled in below when no
            // reusable data object is left.
            if (dimensionOption == HFMDimensionType.Account)
            {
                newDataObject = GetDataObject(dataObject, type);
            }

            // The type string needs at least one '#'. Everything between the first and last '#' is
            // the member path, and the text after the last '#' is the connection id.
            var typeIndexOf = type.IndexOf('#');
            var typeLastIndexOf = type.LastIndexOf('#');

            var cellTextOption = string.Empty;
            var isCellTextDataObject = false;
            // Cell-text types carry an option name instead of a path, in the form prefix, option,
            // '#', connection id.
            var cellTextFieldPrefix = "hfm11123:CellTextField:";
            isCellTextDataObject = type.StartsWith(cellTextFieldPrefix);

            var path = string.Empty;
            var connectionId = string.Empty;
            var forceReturnDataObject = false;
            // Example for a cell-text type: "hfm11123:CellTextField:Opt#c7" yields cellTextOption
            // "Opt" and connectionId "c7", and path stays empty.
            if (isCellTextDataObject)
            {
                var cellTextPathStartIndex = cellTextFieldPrefix.Length;
                var cellTextPathEndIndex = type.IndexOf('#');
                // Takes the text from the end of the prefix up to the first '#'.
                cellTextOption = type.Substring(cellTextPathStartIndex, cellTextPathEndIndex - cellTextPathStartIndex);
                // The default cell-text option is stored as an empty string. Empty is what makes
                // GetValueBasedOnDataObjectConfiguration read the formatted cell value.
                if (cellTextOption == CellTextInfo.DefaultCellTextInfo(string.Empty).Name)
                {
                    cellTextOption = string.Empty;
                }

                // The connection id is everything after the first '#'.
                connectionId = type.Substring(cellTextPathEndIndex + 1, type.Length - cellTextPathEndIndex - 1);
            }
            else
            {
                // Example: "hfm11123:EntityHeader#Parent/Child#c7" yields path "Parent/Child" and
                // connectionId "c7". With a single '#', both indexes are equal and path is empty.
                path = type.Substring(typeIndexOf + 1, typeLastIndexOf - (typeIndexOf + 1));
                connectionId = type.Substring(typeLastIndexOf + 1);
            }

            HFM_11_1_2_3_DataConnection connection = null;
            var sameConnection = false;

            var customDimUniqueName = string.Empty;
            // Custom headers also name their dimension between "hfm11123:CustomHeader_" and the
            // next ':'.
            if (dimensionOption == HFMDimensionType.Custom)
            {
                // Example: "hfm11123:CustomHeader_C2:x#p#c7" yields customDimUniqueName "C2". The
                // search starts one character early, on the underscore, which is not a ':'.
                var customUniqueNameStartIndex = "hfm11123:CustomHeader_".Length;
                var customUniqueNameStopIndex = type.IndexOf(":", customUniqueNameStartIndex - 1);
                customDimUniqueName = type.Substring(customUniqueNameStartIndex, customUniqueNameStopIndex - customUniqueNameStartIndex);
            }

            // True only when the anchor already holds a data object whose stored connection id
            // equals the one in the type string.
            sameConnection = (dataObject != null && dataObject.Configuration.ContainsKey("ConnectionId") &&
                              dataObject.Configuration["ConnectionId"] == connectionId)
                ? true
                : false;
            // Account headers always take the branch below, even when the stored connection
            // differs or no data object exists, so a data object can be built for them.
            if (dimensionOption == HFMDimensionType.Account)
            {
                sameConnection = true;
            }

            // When this is false, the method returns the anchor's data object untouched, or null,
            // without any lookup.
            if (sameConnection)
            {
                if (dataObject != null)
                {
                    // A data object with no usable connection id cannot be reused, so it is
                    // dropped and the new account object is used instead.
                    if (!dataObject.Configuration.ContainsKey("ConnectionId") ||
                        string.IsNullOrEmpty(dataObject.Configuration["ConnectionId"]))
                    {
                        dataObject = null;
                    }
                    else if (connectionId != dataObject.Configuration["ConnectionId"])

                    {
                        // Reached only for account headers. For other headers, sameConnection
                        // already implies the ids match. Both connections are looked up by unique
                        // id and restricted to this adaptor's connection type.
                        var currentConnection =
                            document.Connections.Items.FirstOrDefault(
                                c =>
                                    c.UniqueId == connectionId &&
                                    c.ConnectionType == GetInfo().AdaptorName);
                        var referringConnection =
                            document.Connections.Items.FirstOrDefault(
                                c =>
                                    c.UniqueId == dataObject.Configuration["ConnectionId"] &&
                                    c.ConnectionType == GetInfo().AdaptorName);

                        // If either connection is missing from the document, the old data object
                        // is dropped; see the else branch.
                        if (currentConnection != null && referringConnection != null)
                        {
                            // Reuses the instance when it is already typed, otherwise wraps it.
                            connection = referringConnection as
                                HFM_11_1_2_3_DataConnection
                                ?? new HFM_11_1_2_3_DataConnection(referringConnection);

                            // The instance created here is replaced in both branches below.
                            var currentHfmConnection = new HFM_11_1_2_3_DataConnection();
                            if (currentConnection is HFM_11_1_2_3_DataConnection)
                            {
                                currentHfmConnection = currentConnection as
                                                             HFM_11_1_2_3_DataConnection;
                            }
                            else
                            {
                                currentHfmConnection = new HFM_11_1_2_3_DataConnection(currentConnection);
                            }

                            // If the stored and the requested connection are not equal per
                            // CheckConnectionEquals, the old data object is discarded and the
                            // requested connection is used for the lookups and read that follow.
                            if (!connection.CheckConnectionEquals(currentHfmConnection))
                            {
                                dataObject = null;
                                connection = currentHfmConnection;
                            }

                            // The connection is already chosen here (the referring one while the
                            // data object is kept), so the lookup below must not replace it.
                            forceReturnDataObject = true;
                        }
                        else
                        {
                            // One of the two connections is not present in the document, so the
                            // stored data object is dropped and the new account object takes its
                            // place.
                            dataObject = null;
                        }
                    }
                }

                // Fills the fresh account object: connection id, account path, the tagged text as
                // the initial value, and the tagging context. GetMappedValueDataObjects needs that
                // context later.
                if (dataObject == null && dimensionOption == HFMDimensionType.Account && !isCellTextDataObject)
                {
                    newDataObject.Configuration["ConnectionId"] = connectionId;
                    newDataObject.Configuration["AccountPath"] = path;
                    newDataObject.Value = text;
                    newDataObject.TaggingContext = taggingContext;
                }

                // Normal path: resolve the connection from the id in the type string. If none is
                // found, connection stays null and the value step below is skipped.
                if (!forceReturnDataObject)
                {
                    var currentConnection =
                        document.Connections.Items.FirstOrDefault(
                            c =>
                                c.UniqueId == connectionId &&
                                c.ConnectionType == GetInfo().AdaptorName);
                    if (currentConnection != null)
                    {
                        connection = currentConnection as
                                         HFM_11_1_2_3_DataConnection
                                     ?? new HFM_11_1_2_3_DataConnection(currentConnection);
                    }
                }

                // Without a resolved connection, nothing is written or read, and whatever data
                // object exists is returned as is.
                if (connection != null)
                {
                    var metadata = connection.MetaData;

                    // Cell-text tags only update the option on an existing data object; no
                    // metadata lookup is needed.
                    if (isCellTextDataObject)
                    {
                        if (dataObject != null)
                        {
                            dataObject.Configuration["CellTextOption"] = cellTextOption;
                        }
                    }
                    else if (dimensionOption.HasValue && metadata != null)
                    {
                        // Each case checks that the last label of the path exists in the matching
                        // metadata list before writing that path to the existing data object. For
                        // non-account dimensions, nothing is written when dataObject is null.
                        switch (dimensionOption.Value)
                        {
                            case HFMDimensionType.Account:
                                {
                                    // Looks up the account by the last label of the path, e.g.
                                    // "Assets/Cash" gives "Cash".
                                    var accountMetadataItem =
                                        HFMHelper.FindByLabel(metadata.Account,
                                            HFMHelper.GetLabelsFromPath(path).Last());
                                    if (accountMetadataItem != null)
                                    {

                                        // Only an existing data object gets the account path here;
                                        // a new object already received it above.
                                        if (dataObject != null)
                                        {
                                            dataObject.Configuration["AccountPath"] = path;
                                        }

                                        // Sets a default path for every custom dimension, on
                                        // whichever object is being returned.
                                        foreach (var customDim in metadata.CustomDimensions)
                                        {
                                            // -1 stands for no top member, so the member lookup
                                            // below falls through to "[None]".
                                            var topCustomId = -1;
                                            var topCustom = accountMetadataItem.TopCustoms.Where(dim => dim.DimensionId == customDim.Id).FirstOrDefault();
                                            if (topCustom != null)
                                            {
                                                topCustomId = topCustom.TopCustomMemberId;
                                            }

                                            // The configuration key for this dimension comes from
                                            // the connection's custom dimension mappings.
                                            var pathConfigKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom,
                                                customDim.Name, connection.CustomDimensionMappings);
                                            var customTree = connection.GetTree(HFMDimensionType.Custom, customDim.Name);
                                            // The account's top custom member for this dimension
                                            // is preferred as the default.
                                            var defaultCustomMemberItem = customDim.Members.Where(mem => mem.Id == topCustomId).FirstOrDefault();
                                            if (defaultCustomMemberItem != null)
                                            {
                                                // The tree lookup gives the member's full path,
                                                // which is what the path key stores.
                                                var defaultCustomMember =
                                                    HFMHelper.TryGetCustomMetadataCacheItemFromTree(defaultCustomMemberItem.Label,
                                                        customTree.Cast<CustomHFMMetadataCacheItem>(),
                                                        customDim.Members);
                                                // Writes to the new object when no existing one
                                                // survived, and to the existing one otherwise.
                                                if (dataObject == null)
                                                {
                                                    newDataObject.Configuration[pathConfigKey] =
                                                        defaultCustomMember.Path;
                                                }
                                                else
                                                {
                                                    dataObject.Configuration[pathConfigKey] =
                                                        defaultCustomMember.Path;
                                                }
                                            }
                                            else
                                            {
                                                // Fallback when the account has no top member for
                                                // this dimension. If "[None]" is not found either,
                                                // the key keeps its previous value.
                                                var noneCustomMemberItem = HFMHelper.FindByLabel(customDim.Members, "[None]");
                                                if (noneCustomMemberItem != null)
                                                {
                                                    var noneCustomMember =
                                                    HFMHelper.TryGetCustomMetadataCacheItemFromTree(noneCustomMemberItem.Label,
                                                        customTree.Cast<CustomHFMMetadataCacheItem>(),
                                                        customDim.Members);
                                                    if (dataObject == null)
                                                    {
                                                        newDataObject.Configuration[pathConfigKey] =
                                                            noneCustomMember.Path;
                                                    }
                                                    else
                                                    {
                                                        dataObject.Configuration[pathConfigKey] =
                                                            noneCustomMember.Path;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }

                                break;
                            // Custom headers match on the dimension name parsed from the type
                            // string, then check the path's last label among that dimension's
                            // members.
                            case HFMDimensionType.Custom:
                                // Reads metadata through connection.MetaData again; it is the same
                                // object that the null check above covers.
                                var customMember =
                                    connection.MetaData.CustomDimensions.Where(
                                            dim => dim.Name == customDimUniqueName)
                                        .FirstOrDefault();
                                if (customMember != null)
                                {
                                    var customDimConfigKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom,
                                        customDimUniqueName, connection.CustomDimensionMappings);
                                    // Example: path "Top/Mid/Leaf" is looked up by "Leaf".
                                    var customDimFoundItem = HFMHelper.FindByLabel(customMember.Members,
                                        HFMHelper.GetLabelsFromPath(path).Last());

                                    if (customDimFoundItem != null)
                                    {
                                        if (dataObject != null)
                                        {
                                            dataObject.Configuration[customDimConfigKey] = path;
                                        }
                                    }
                                }

                                break;
                            // The remaining cases repeat one pattern: find the last path label in
                            // the dimension's metadata and, if it exists, store the path under
                            // that dimension's key.
                            case HFMDimensionType.Entity:
                                var entityMetaItem =
                                    connection.MetaData.Entities.Where(
                                        ent => ent.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (entityMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["EntityPath"] = path;
                                    }

                                }

                                break;
                            // Stores the period path under PeriodPath.
                            case HFMDimensionType.Period:
                                var periodMetaItem =
                                    connection.MetaData.Periods.Where(
                                        pe => pe.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (periodMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["PeriodPath"] = path;
                                    }

                                }

                                break;
                            // Stores the year path under YearPath.
                            case HFMDimensionType.Year:
                                var yearMetaItem =
                                    connection.MetaData.Years.Where(
                                        yr => yr.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (yearMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["YearPath"] = path;
                                    }

                                }

                                break;
                            // Stores the scenario path under ScenarioPath.
                            case HFMDimensionType.Scenario:
                                var scenarioMetaItem =
                                    connection.MetaData.Scenarios.Where(
                                        sc => sc.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (scenarioMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["ScenarioPath"] = path;
                                    }

                                }

                                break;
                            // Stores the view path under ViewPath.
                            case HFMDimensionType.View:
                                var viewMetaItem =
                                    connection.MetaData.Views.Where(
                                        vw => vw.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (viewMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["ViewPath"] = path;
                                    }
                                }

                                break;
                            // Stores the value-dimension path under ValuePath.
                            case HFMDimensionType.Value:
                                var valueMetaItem =
                                    connection.MetaData.Values.Where(
                                        va => va.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (valueMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["ValuePath"] = path;
                                    }
                                }

                                break;
                            // Stores the ICP path under IcpPath.
                            case HFMDimensionType.Icp:
                                var icpMetaItem =
                                    connection.MetaData.ICPs.Where(
                                        ic => ic.Label == HFMHelper.GetLabelsFromPath(path).Last()).FirstOrDefault();
                                if (icpMetaItem != null)
                                {
                                    if (dataObject != null)
                                    {
                                        dataObject.Configuration["IcpPath"] = path;
                                    }
                                }

                                break;
                        }
                    }

                    // Reads the current cell only on request. The object is first completed by
                    // GetMappedValueDataObjects, which works on a clone, so the POV defaults it
                    // adds are not kept on the returned object.
                    if (updateValue)
                    {
                        var value = string.Empty;
                        // Reads from the object that will be returned: the new one when no
                        // existing object survived.
                        if (dataObject == null)
                        {
                            var cellData = connection.GetCellData(GetMappedValueDataObjects(newDataObject, document, connection));
                            value = GetValueBasedOnDataObjectConfiguration(cellData, newDataObject);
                        }
                        else
                        {
                            var cellData =connection.GetCellData(GetMappedValueDataObjects(dataObject, document, connection));
                            value = GetValueBasedOnDataObjectConfiguration(cellData, dataObject);
                        }

                        // Formats the read value using the tag's data type. An empty numeric value
                        // becomes "0", except in DPM documents, where empty stays empty.
                        if (dataObject == null)
                        {
                            var dataType = ValidationService.GetTagDataType(newDataObject.Type);
                            var rawValue = value ?? string.Empty;
                            var formattedValue = DataService.GetFormatCultureBasedValue(string.Empty, newDataObject.Type, rawValue);
                            // Example: a numeric tag whose cell reads empty in a non-DPM document
                            // ends up with Value "0".
                            if (dataType == DataType.Numeric && string.IsNullOrEmpty(formattedValue) && !document.IsDPMDocument)
                            {
                                formattedValue = "0";
                            }

                            newDataObject.Value = formattedValue;
                        }
                        else
                        {
                            var dataType = ValidationService.GetTagDataType(dataObject.Type);
                            var rawValue = value ?? string.Empty;
                            var formattedValue = DataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, rawValue);
                            if (dataType == DataType.Numeric && string.IsNullOrEmpty(formattedValue) && !document.IsDPMDocument)
                            {
                                formattedValue = "0";
                            }

                            dataObject.Value = formattedValue;
                        }
                    }
                }

                // Returns the surviving existing object, otherwise the new account object. For
                // non-account headers with no existing object, this is null.
                return dataObject ?? newDataObject;
            }

            // Reached when the stored connection differs from the requested one for a non-account
            // header; the anchor's data is returned unchanged.
            return dataObject;
        }

        /// <summary>
        /// Get the Mapped Value Data Objects out of the HFM Document and set it on the DataObject.
        /// </summary>
        /// <param name="genericDataObject">Data Object to be used in comparison</param>
        /// <param name="document">Document to read the Connection Mappings and Tagging Meta data out of</param>
        /// <param name="hfmConnectionBase">Connection to read the Metadata off of</param>
        /// <returns>New data object</returns>
        public override IGenericDataObject GetMappedValueDataObjects(IGenericDataObject genericDataObject, IRatDocument document, HFMConnectionBase hfmConnectionBase)
        {
            // Narrows the base-class signature to the typed overload below. The argument is
            // expected to be an HFM_11_1_2_3_DataConnection.
            return this.GetMappedValueDataObjects(genericDataObject, document, hfmConnectionBase as HFM_11_1_2_3_DataConnection);
        }

        /// <summary>
        /// Get the Mapped Value Data Objects out of the HFM Document and set it on the DataObject.
        /// </summary>
        /// <param name="genericDataObject">Data Object to be used in comparison</param>
        /// <param name="document">Document to read the Connection Mappings and Tagging Meta data out of</param>
        /// <param name="hfmConnection">Connection to read the Metadata off of</param>
        /// <returns>New data object</returns>
        public IGenericDataObject GetMappedValueDataObjects(IGenericDataObject genericDataObject, IRatDocument document, HFM_11_1_2_3_DataConnection hfmConnection)
        {
            // Works on a clone, so the caller's data object is never changed by the defaults
            // filled in here.
            var returnValue = this.GenericDataObjectFactory.Clone(genericDataObject);

            // Scenario, view and ICP fall back to the connection's POV settings when the object
            // has none.
            if (string.IsNullOrEmpty(returnValue.Configuration["ScenarioPath"]))
            {
                returnValue.Configuration["ScenarioPath"] = hfmConnection.Configuration["POV_Scenario_Path"];
            }

            if (string.IsNullOrEmpty(returnValue.Configuration["ViewPath"]))
            {
                returnValue.Configuration["ViewPath"] = hfmConnection.Configuration["POV_View_Path"];
            }

            if (string.IsNullOrEmpty(returnValue.Configuration["IcpPath"]))
            {
                returnValue.Configuration["IcpPath"] = hfmConnection.Configuration["POV_ICP_Path"];
            }

            // Entity, period, year and value defaults need the connection's metadata; without it,
            // only the three POV defaults above are applied.
            var metadata = hfmConnection.MetaData;
            if (metadata != null)
            {
                // An empty entity path is derived from the document entity of the tagging context,
                // translated through the entity mapping for this connection.
                if (string.IsNullOrEmpty(returnValue.Configuration["EntityPath"]))
                {
                    // Single requires exactly one document entity with the context's entity id.
                    var taggingContextEntity =
                        document.Entities.Single(entity => entity.Id == returnValue.TaggingContext.EntityId);
                    // The mapped identifier may name a parent and child joined by '.', or just one
                    // member.
                    var entityIdentifier =
                        MappingService.GetMappedValue(
                            MappingIdentifierType.EntityIdentifier,
                            hfmConnection.UniqueId,
                            taggingContextEntity.EntityIdentifier, false);
                    if (!string.IsNullOrEmpty(entityIdentifier))
                    {
                        // Example: mapping "P.C" with both labels found in metadata gives
                        // EntityPath "P/C". A single "C" gives "C".
                        var delimiter = new[] { '.' };
                        var entityIdentifierSplit = entityIdentifier.Split(delimiter);

                        var dynamicEntityParent = string.Empty;
                        var dynamicEntityChild = string.Empty;

                        // With more than two parts, only the first two are used.
                        if (entityIdentifierSplit.Count() > 1)
                        {
                            var dynamicEntityParentItem = HFMHelper.FindByLabel(metadata.Entities, entityIdentifierSplit[0]);
                            if (dynamicEntityParentItem != null)
                            {
                                dynamicEntityParent = dynamicEntityParentItem.Label;
                            }

                            var dynamicEntityChildItem = HFMHelper.FindByLabel(metadata.Entities, entityIdentifierSplit[1]);
                            if (dynamicEntityChildItem != null)
                            {
                                dynamicEntityChild = dynamicEntityChildItem.Label;
                            }
                        }
                        else
                        {
                            // One part is taken as the entity itself, with no parent prefix.
                            var dynamicEntityChildItem = HFMHelper.FindByLabel(metadata.Entities, entityIdentifierSplit[0]);
                            if (dynamicEntityChildItem != null)
                            {
                                dynamicEntityChild = dynamicEntityChildItem.Label;
                            }
                        }

                        // The parent and '/' are written only when a parent label was found.
                        var entityPathSb = new System.Text.StringBuilder();
                        if (!string.IsNullOrEmpty(dynamicEntityParent))
                        {
                            entityPathSb.AppendFormat("{0}/", dynamicEntityParent);
                        }

                        entityPathSb.Append(dynamicEntityChild);

                        returnValue.Configuration["EntityPath"] = entityPathSb.ToString();
                    }
                }

                // Single requires the context's period to exist exactly once in the document.
                var taggingContextPeriodCategory =
                    document.Periods.Where(period => period.Id == returnValue.TaggingContext.PeriodId)
                        .Select(period => period.CategoryId)
                        .Single();
                // The reference period must be the single default duration end-date period in the
                // same category as the tagging context's period; zero or several matches make
                // Single throw.
                var primaryDocumentPeriod =
                    document.Periods.Where(
                            period =>
                                period.Type == TaxonomyData.Enums.PeriodType.Duration &&
                                period.Role == TaxonomyData.PeriodRole.EndDate &&
                                period.IsDefault &&
                                period.CategoryId == taggingContextPeriodCategory)
                        .Single();
                // The month number and year of that period's start date, as plain strings (month 3
                // gives "3"), are the keys looked up in the period and year mappings.
                var periodValue = primaryDocumentPeriod.StartDate.Month.ToString();
                var year = primaryDocumentPeriod.StartDate.Year.ToString();

                // An empty PeriodPath is filled from the month mapping. The found label is turned
                // into a full path via a tree built from the period metadata.
                if (string.IsNullOrEmpty(returnValue.Configuration["PeriodPath"]))
                {
                    var periodIdentifier =
                        MappingService.GetMappedValue(
                            MappingIdentifierType.PeriodMonth,
                            hfmConnection.UniqueId,
                            periodValue, false);
                    if (!string.IsNullOrEmpty(periodIdentifier))
                    {
                        var periodItem = HFMHelper.FindByLabel(metadata.Periods, periodIdentifier);
                        if (periodItem != null)
                        {
                            // The image pack URI only decorates the generated tree nodes; the
                            // stored value is the item's Path.
                            returnValue.Configuration["PeriodPath"] =
                                HFMHelper.TryGetCustomMetadataCacheItemFromTree(periodItem.Label,
                                    HFMHelper.GenerateTree(metadata.Periods.ToList<object>(),
                                        "pack://application:,,,/GalveRia.HFM;component/Images/HfmPeriod.png", HFMItemType.HFM11123MetaDataItem),
                                    metadata.Periods).Path;
                        }
                    }
                }

                // YearPath follows the same steps as the period, keyed by the year string.
                if (string.IsNullOrEmpty(returnValue.Configuration["YearPath"]))
                {
                    var yearIdentifier =
                        MappingService.GetMappedValue(
                            MappingIdentifierType.PeriodYear,
                            hfmConnection.UniqueId,
                            year, false);
                    if (!string.IsNullOrEmpty(yearIdentifier))
                    {
                        var yearItem = HFMHelper.FindByLabel(metadata.Years, yearIdentifier);
                        if (yearItem != null)
                        {
                            returnValue.Configuration["YearPath"] =
                                HFMHelper.TryGetCustomMetadataCacheItemFromTree(yearItem.Label,
                                    HFMHelper.GenerateTree(metadata.Years.ToList<object>(),
                                        "pack://application:,,,/GalveRia.HFM;component/Images/HfmYear.png", HFMItemType.HFM11123MetaDataItem),
                                    metadata.Years).Path;
                        }
                    }
                }

                // ValuePath is filled from the unit mapping of the context's unit.
                if (string.IsNullOrEmpty(returnValue.Configuration["ValuePath"]))
                {
                    // A missing unit leaves unitValue empty, and that empty string is still passed
                    // to the mapping lookup.
                    var unit =
                        document.Units.Where(un => un.Id == returnValue.TaggingContext.UnitId)
                            .FirstOrDefault();
                    var unitValue = string.Empty;
                    if (unit != null)
                    {
                        unitValue = unit.Numerator.Value;
                    }

                    // The unit's numerator value is the key for the UnitValue mapping on this
                    // connection.
                    var valueIdentifier =
                        MappingService.GetMappedValue(
                            MappingIdentifierType.UnitValue,
                            hfmConnection.UniqueId,
                            unitValue, false);
                    if (!string.IsNullOrEmpty(valueIdentifier))
                    {
                        var valueItem = HFMHelper.FindByLabel(metadata.Values, valueIdentifier);
                        if (valueItem != null)
                        {
                            returnValue.Configuration["ValuePath"] =
                                HFMHelper.TryGetCustomMetadataCacheItemFromTree(valueItem.Label,
                                    HFMHelper.GenerateTree(metadata.Values.ToList<object>(),
                                        "pack://application:,,,/GalveRia.HFM;component/Images/HfmValue.png", HFMItemType.HFM11123MetaDataItem),
                                    metadata.Values).Path;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Get he message item
        /// </summary>
        /// <param name="document">HFM 11.1.2.3 Rat document</param>
        /// <param name="anchor">Original anchor</param>
        /// <param name="message">Message to display</param>
        /// <returns>Message ITem</returns>
        internal MessageItem GetMessageItem(IRatDocument document, ITagAnchor anchor, string message)
        {
            return base.GetMessageItem(document, anchor, message);
        }

        /// <summary>
        /// Create a Refresh Links Item
        /// </summary>
        /// <param name="item">Original Anchor</param>
        /// <param name="readValueString">New String</param>
        /// <param name="document">HFM 11.1.2.3 Rat Document</param>
        /// <returns>RefreshLinkItem</returns>
        internal RefreshLinksActionItem CreateRefreshLinksItem(ITagAnchor item, IGenericDataObject readValueString, IRatDocument document)
        {
            // The read value is recorded and the status is set to Pass before comparing, so
            // this happens whether or not an action item is returned.
            item.Data.AdaptorLastReadValue = readValueString.Value;
            item.Data.AdaptorStatus = DataAdaptorStatus.Pass;

            // The comparison is a plain string comparison of the stored and the read value. Equal
            // strings produce no action item, so the method returns null.
            if (readValueString.Value != item.Data.Value)
            {
                return new RefreshLinksActionItem
                {
                    Action = RefreshLinksAction.UpdateValue,
                    Anchor = item,
                    ContainerName = this._tagAnchorNamingService.GetTagAnchorShortName(item, document),
                    FullSegmentName = this.GetFullSegmentName(document.Id, item),
                    AnchorRef = item.Id,
                    FromValue = this.DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, item.Data.Value),
                    FromDataObj = item.Data,
                    ToValue = this.DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, readValueString.Value),
                    ToDataObj = readValueString
                };
            }

            // Null means there is nothing to update for this anchor.
            return null;
        }

        /// <summary>
        /// Get the Read Value Data Object based on DPM Format and Tagging Type
        /// </summary>
        /// <param name="culture">The format culture.</param>
        /// <param name="typeName">Type</param>
        /// <param name="value">String URI to Get the Read Value String Of</param>
        /// <param name="fromDataObj">DataObject that is the source</param>
        /// <param name="elementName">Tagging Elemnt Name</param>
        /// <param name="taxonomyId">ID of the taxonomy</param>
        /// <param name="isDPMDocument">is it a DPM document</param>
        /// <returns>New DataObject with the proper value</returns>
        internal IGenericDataObject GetReadValueDataObject(string culture, string typeName, string value, IGenericDataObject fromDataObj, string elementName, string taxonomyId, bool isDPMDocument)
        {
            IGenericDataObject genericDataObject = null;
            // A missing value in a non-DPM document counts as "0"; in a DPM document it stays
            // empty.
            if (!isDPMDocument && string.IsNullOrEmpty(value))
            {
                value = "0";
            }

            // The tag data type comes from the source object's type within the given taxonomy.
            var tagDataType = this.ValidationService.GetTagDataType(fromDataObj.Type, taxonomyId);
            var valueToValidate = value;
            // QName and enumeration values are swapped for their technical value before validation
            // and storage.
            if (tagDataType == DataType.QName || tagDataType == DataType.Enumeration)
            {
                valueToValidate = this.ValidationService.GetQnameTechnicalValueIfPresent(typeName, elementName, taxonomyId, isDPMDocument, value);
            }

            // Validation uses the possibly converted value together with the element name and
            // taxonomy.
            var myResult = this.ValidationService.ValidateValue(string.Empty, valueToValidate, fromDataObj.Type, elementName, taxonomyId, isDPMDocument);
            if (myResult.IsValid)
            {
                // A valid value yields a new object that copies the source's data; only Value and
                // the two formatted values are replaced.
                genericDataObject = this.GetDataObject(null, string.Empty);
                genericDataObject.CopyDataFrom(fromDataObj);

                genericDataObject.Value = this.DataService.GetFormatCultureBasedValue(string.Empty, fromDataObj.Type, valueToValidate);
                genericDataObject.FormattedDisplayValue = this.ValidationService.GetFormattedValue(genericDataObject, taxonomyId, isDPMDocument);
                genericDataObject.FormattedXbrlValue = this.ValidationService.GetFormattedValue(genericDataObject, taxonomyId, true, elementName, isDPMDocument);
            }

            // Null when validation failed, so the caller can tell an invalid read from a valid
            // one.
            return genericDataObject;
        }

        /// <summary>
        /// Maps a type-string prefix to a dimension; any type with no known prefix, including
        /// cell-text types, gives null.
        /// </summary>
        private HFMDimensionType? GetDimensionType(string typeName)
        {
            HFMDimensionType? dimensionOption = null;
            // Prefixes are checked with StartsWith in a fixed order, and the first match wins.
            if (typeName.StartsWith("hfm11123:AccountHeader"))
            {
                dimensionOption = HFMDimensionType.Account;
            }
            else if (typeName.StartsWith("hfm11123:CustomHeader_"))
            {
                dimensionOption = HFMDimensionType.Custom;
            }
            else if (typeName.StartsWith("hfm11123:EntityHeader"))
            {
                dimensionOption = HFMDimensionType.Entity;
            }
            else if (typeName.StartsWith("hfm11123:ICPHeader"))
            {
                dimensionOption = HFMDimensionType.Icp;
            }
            else if (typeName.StartsWith("hfm11123:ViewHeader"))
            {
                dimensionOption = HFMDimensionType.View;
            }
            else if (typeName.StartsWith("hfm11123:ValueHeader"))
            {
                dimensionOption = HFMDimensionType.Value;
            }
            else if (typeName.StartsWith("hfm11123:YearHeader"))
            {
                dimensionOption = HFMDimensionType.Year;
            }
            else if (typeName.StartsWith("hfm11123:PeriodHeader"))
            {
                dimensionOption = HFMDimensionType.Period;
            }
            else if (typeName.StartsWith("hfm11123:ScenarioHeader"))
            {
                dimensionOption = HFMDimensionType.Scenario;
            }

            // Null sends GetDataTagDataObject past all dimension-specific handling.
            return dimensionOption;
        }

        /// <summary>
        /// Turns a cell read result into a culture-formatted string. An empty result stays empty
        /// rather than being formatted.
        /// </summary>
        private string GetValueBasedOnDataObjectConfiguration(object cellData, IGenericDataObject dataObject)
        {
            var returnValue = string.Empty;
            var resultValue = string.Empty;
            // A string result is taken as the value directly, without looking at the cell-text
            // option.
            if (cellData.GetType() == typeof(string))
            {
                resultValue = cellData.ToString();
            }
            else
            {
                // Any other result is treated as an HfmPovResult.
                var povResult = cellData as HfmPovResult;
                var cellTextOption = dataObject.Configuration["CellTextOption"];
                // An empty CellTextOption means the formatted numeric value; otherwise the named
                // cell-text field is read.
                if (string.IsNullOrEmpty(cellTextOption))
                {
                    resultValue = povResult.Value.FormattedValue;
                }
                else
                {
                    resultValue = povResult.GetCellTextFieldValue(true, cellTextOption);
                }
            }

            // Formatting uses the data object's type and an empty culture argument.
            if (!string.IsNullOrEmpty(resultValue))
            {
                returnValue = this.DataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, resultValue);
            }

            return returnValue;
        }
    }
}
