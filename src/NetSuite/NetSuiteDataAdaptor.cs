/*
 * Connects a document to NetSuite connections: it builds and resets the generic data objects that
 * hold a tag's settings, lists open connections as a taxonomy tree, picks icons for tree node
 * types, and turns a selected node type into a data object bound to a connection and a dimension
 * path. GetMappedValueDataObjects clones a data object and fills its blank department,
 * classification, location and entity paths before each cell read. RefreshLinksValues groups
 * anchors by connection, re-reads and validates each value, returns update actions where values
 * differ, and reports progress and errors on a shared status item.
 */
using Common.Extensions;

namespace NetSuite
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Services.Contracts.Mapping;
    using global::Services.Contracts.Tagging;
    using global::Data;
    using global::Data.Enums;
    using global::Data.Interfaces;
    using DataAdaptors.Common;
    using DataAdaptors.Common.BaseClasses;
    using DataAdaptors.Common.Contracts;
    using DataAdaptors.Common.GenericDataConnection;
    using DocumentSegments.Contracts;
    using EnsureThat;
    using Helpers;
    using static NetSuite.Helpers.Enums;
    using log4net;
    using NetSuite.Constants;
    using NetSuite.DataConnections;
    using NetSuite.Mappers;
    using NetSuite.Properties;
    using NetSuite.Services;
    using Newtonsoft.Json;
    using TaxonomyData;
    using TaxonomyData.Enums;

    /// <summary>
    /// Data adaptor for NetSuite connections: supplies configuration view models, data objects, the
    /// tagging tree, icons and value refreshes to the shared adaptor framework, and uses the base
    /// class's data, mapping and validation services.
    /// </summary>
    [LicensedAdaptor]
    public sealed class NetSuiteDataAdaptor : BaseDataAdaptor, IDataAdaptor, IDataTagProvider
    {
        /// <summary>
        /// Prefix used to build and match tree node type names in GetTypeIcon, for example
        /// "netsuite:MainHeader".
        /// </summary>
        private const string AdaptorPrefix = "netsuite";

        /// <summary>
        /// Maps a node type prefix to the dimension it selects. GetDimensionType matches these keys
        /// with StartsWith, so a type such as "netsuite:DepartmentHeader#Sales#abc" maps to
        /// Department. No key is a prefix of another, so at most one entry matches any type name.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, NetSuiteDimensionType> TypeToDimensionType = new Dictionary<string, NetSuiteDimensionType>
        {
            { "netsuite:CustomSegmentHeader", NetSuiteDimensionType.CustomSegment },
            { "netsuite:AccountHeader", NetSuiteDimensionType.Account },
            { "netsuite:ClassificationHeader", NetSuiteDimensionType.Classification },
            { "netsuite:DepartmentHeader", NetSuiteDimensionType.Department },
            { "netsuite:EntityHeader", NetSuiteDimensionType.Entity },
            { "netsuite:LocationHeader", NetSuiteDimensionType.Location }
        };

        /// <summary>
        /// Creates new data objects in GetDataObject and clones them in GetMappedValueDataObjects,
        /// so that value reads never change an anchor's stored configuration.
        /// </summary>
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly Func<NetSuiteMultiAdaptorConfigurationViewModel> _netsuiteMultiAdaptorConfigurationViewModelFactory;
        private readonly Func<NetSuiteDataAdaptorConfigurationViewModel> _netsuiteDataAdaptorConfigurationViewModelFactory;
        private readonly global::Services.Contracts.ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IConnectionFactory _connectionFactory;

        /// <summary>
        /// Receives its services by injection; the services shared with other adaptors go to the
        /// base class, and the NetSuite-specific ones are kept in the fields above.
        /// </summary>
        public NetSuiteDataAdaptor(
            Func<NetSuiteMultiAdaptorConfigurationViewModel> netsuiteMultiAdaptorConfigurationViewModelFactory,
            Func<NetSuiteDataAdaptorConfigurationViewModel> netsuiteDataAdaptorConfigurationViewModelFactory,
            IGenericDataObjectFactory genericDataObjectFactory,
            global::Services.Contracts.Data.IDataService dataService,
            global::Services.Contracts.Mapping.IMappingService mappingService,
            global::Services.Contracts.Validation.IValidationService validationService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService,
            global::Services.Contracts.ITagAnchorNamingService tagAnchorNamingService,
            IConnectionFactory connectionFactory)
            : base(dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            // Each of these four checks throws on a null argument, so a built adaptor always has
            // its view model factories, naming service and connection factory.
            Ensure.That(netsuiteMultiAdaptorConfigurationViewModelFactory, "netsuiteMultiAdaptorConfigurationViewModelFactory").IsNotNull();
            Ensure.That(netsuiteDataAdaptorConfigurationViewModelFactory, "netsuiteDataAdaptorConfigurationViewModelFactory").IsNotNull();
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();
            Ensure.That(connectionFactory, "connectionFactory").IsNotNull();

            _netsuiteMultiAdaptorConfigurationViewModelFactory = netsuiteMultiAdaptorConfigurationViewModelFactory;
            _netsuiteDataAdaptorConfigurationViewModelFactory = netsuiteDataAdaptorConfigurationViewModelFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            _connectionFactory = connectionFactory;

            _genericDataObjectFactory = genericDataObjectFactory;
        }

        /// <summary>
        /// Static description of this adaptor, shared by all instances and returned by GetInfo; its
        /// connection provider type is used in GetDataTagRootNode to find the document's NetSuite
        /// connections.
        /// </summary>
        public static DataAdaptorInfo Info { get; } = new DataAdaptorInfo(
            NetSuiteConnectionProvider.ConnectionType,
            NetSuiteConnectionProvider.ConnectionType,
            @"pack://application:,,,/GalveRia.NetSuite;component/Images/NetSuite.png",
            "/GalveRia.Professional;component/src/NetSuite/AdaptorResources.xaml",
            typeof(NetSuiteDataAdaptor).FullName,
            true,
            true,
            true,
            typeof(NetSuiteConnectionProvider).AssemblyQualifiedName,
            "netsuite:",
            global::Data.Enums.DataAdaptorOrder.NetSuite,
            false);

        /// <summary>
        /// Each call invokes the injected factory, so callers get the view model that the factory
        /// produces on that call.
        /// </summary>
        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _netsuiteDataAdaptorConfigurationViewModelFactory.Invoke();
        }

        /// <summary>
        /// Each call invokes the injected factory for the multiple-adaptor configuration view
        /// model.
        /// </summary>
        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _netsuiteMultiAdaptorConfigurationViewModelFactory.Invoke();
        }

        /// <summary>
        /// Makes sure the data object has every configuration key this adaptor reads, adding
        /// missing ones with an empty value and leaving existing values untouched. Later code
        /// indexes these keys directly, for example in GetMappedValueDataObjects.
        /// </summary>
        private void AddConfigurationKeys(IGenericDataObject dataObject)
        {
            // ConnectionId links a data object to a connection; it is checked in
            // GetDataTagDataObject and used as the grouping key in RefreshLinksValues.
            if (!dataObject.Configuration.ContainsKey("ConnectionId"))
            {
                dataObject.Configuration.Add("ConnectionId", string.Empty);
            }

            // Adds one key for each dimension path listed in the constants, such as the account,
            // entity or department path.
            foreach (var path in NetSuiteConstants.Instance.ConfigurationPaths)
            {
                if (!dataObject.Configuration.ContainsKey(path))
                {
                    dataObject.Configuration.Add(path, string.Empty);
                }
            }

            // Label keys are added the same way, so a key listed in both collections is added only
            // once.
            foreach (var path in NetSuiteConstants.Instance.ConfigurationLabels)
            {
                if (!dataObject.Configuration.ContainsKey(path))
                {
                    dataObject.Configuration.Add(path, string.Empty);
                }
            }
        }
        
        /// <summary>
        /// Returns the shared static Info, not a per-instance copy.
        /// </summary>
        public override DataAdaptorInfo GetInfo()
        {
            return Info;
        }
        
        /// <summary>
        /// This adaptor never opens a single-item editor, so it always reports false.
        /// </summary>
        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        /// <summary>
        /// Always false, matching OpenSingleEdit.
        /// </summary>
        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        /// <summary>
        /// Resets a passed data object or creates a new one, then sets this adaptor's capability
        /// flags and key set. The type argument is not read. A reused object keeps its Type and
        /// Value but loses all configuration values, because the dictionary is cleared and refilled
        /// with empty strings.
        /// </summary>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            if (dataObject != null)
            {
                // Clearing first means a reused object ends up with exactly the keys
                // AddConfigurationKeys adds, all empty.
                dataObject.Configuration.Clear();
            }
            else
            {
                // Only a new object gets the default monetary type; a reused one keeps the type it
                // already had.
                dataObject = _genericDataObjectFactory.Create();
                dataObject.Type = GetDefaultActualTypeName();
            }
            
            // The full type name of this class is what RefreshLinksValues later uses to find this
            // adaptor's anchors.
            dataObject.AdaptorType = GetType().FullName;
            dataObject.IsValueEnabled = false;
            dataObject.IsSourceScaleEnabled = true;
            dataObject.IsDestinationScaleEnabled = true;
            dataObject.IsSignificantDecimalsEnabled = true;
            dataObject.IsRoundingAdjustmentEnabled = true;
            dataObject.IsTransformationRuleEnabled = true;
            dataObject.LinkSourceAndDestinationScale = false;
            dataObject.SupportsConfiguration = true;

            // Must run after Clear above so that every expected key exists again before callers
            // index into the configuration.
            AddConfigurationKeys(dataObject);

            return dataObject;
        }

        /// <summary>
        /// Builds the tree shown for tagging: one main header node whose children are the
        /// document's open NetSuite connections. With no connections at all it returns an empty
        /// list; with connections but none open it returns the main node with no children.
        /// </summary>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            var rootNode = new List<TaxonomyNodeSlim>();
            var mainNode = new TaxonomyNodeSlim
            {
                DisplayLabel = GetInfo().DisplayName,
                IsUsable = false,
                IsAbstract = false,
                IsExpanded = false,
                Type = Info.DataTagTypePrefix + "MainHeader"
            };

            // ToList fixes the sequence before the loop, because the loop may remove and add
            // entries in document.Connections.
            var availableConnections = DataService.GetAvailableConnections(document, Info.ConnectionProviderType).ToList();
            if (!availableConnections.Any())
            {
                return rootNode;
            }
            
            foreach (var genericConnection in availableConnections)
            {
                NetSuiteDataConnection netSuiteDataConnection;
                // A connection that is not yet a NetSuiteDataConnection is replaced in the
                // document by one built from it through the connection factory, so later lookups
                // find the typed instance.
                if (genericConnection is NetSuiteDataConnection dataConnection)
                {
                    netSuiteDataConnection = dataConnection;
                }
                else
                {
                    // Removal comes before Add, so the document never holds both the generic and
                    // the converted connection at once.
                    document.Connections.Remove(genericConnection);
                    netSuiteDataConnection = _connectionFactory.CreateFrom(genericConnection);
                    document.Connections.Add(netSuiteDataConnection);
                }

                // Connections whose application is not open are left out of the tree.
                if (netSuiteDataConnection.ConnectionState != NetSuiteConnectionState.ApplicationOpen)
                {
                    continue;
                }

                // Reloads the connection's metadata only when the caller asks for fresh data,
                // before the connection is turned into tree nodes.
                if (refreshData)
                {
                    netSuiteDataConnection.ReloadMetadata();
                }

                // Each connection builds its own subtree; the empty key-value pair is passed as
                // the starting parent for that conversion.
                mainNode.Children.Add(netSuiteDataConnection.ToTaxonomyNodeSlim(new KeyValuePair<string, string>(string.Empty, string.Empty)));
            }

            // The main node is added only after all connections were handled, so an early return
            // gives an empty list rather than an empty header.
            rootNode.Add(mainNode);
            return rootNode;
        }

        /// <summary>
        /// Picks an image for a tree node type. The order of checks matters: exact main header,
        /// connection marker, account header, then case-insensitive prefix checks, then the
        /// configured type names, then a default image. For example
        /// "netsuite:CellTextField:Value#x" gets the cell value image, while
        /// "netsuite:CellTextField:Name" gets the cell fields image.
        /// </summary>
        public string GetTypeIcon(string typeName)
        {
            var iconUri = string.Empty;

            switch (typeName)
            {
                // Exact, case-sensitive match on "netsuite:MainHeader", the type given to the main
                // node in GetDataTagRootNode.
                case string header when header == $"{AdaptorPrefix}:MainHeader":
                    iconUri = @"pack://application:,,,/GalveRia.NetSuite;component/Images/NetSuite.png";
                    break;

                // Contains, not StartsWith, so this marker matches anywhere inside a longer type
                // name.
                case string header when header.Contains($"{AdaptorPrefix}:Adaptor>TypeIsConnection"):
                    iconUri = @"pack://application:,,,/GalveRia.NetSuite;component/Images/Connected.png";
                    break;

                case string header when header.Contains($"{AdaptorPrefix}:AccountHeader"):
                    iconUri = @"pack://application:,,,/GalveRia.NetSuite;component/Images/Invoice.png";
                    break;
                
                default:
                    // The Value# and CellTextHeader checks come before the broader CellTextField
                    // check, since "netsuite:CellTextField:Value#..." also starts with
                    // "netsuite:CellTextField".
                    if (typeName.StartsWith($"{AdaptorPrefix}:CellTextField:Value#",StringComparison.InvariantCultureIgnoreCase) || 
                        typeName.StartsWith($"{AdaptorPrefix}:CellTextHeader",StringComparison.InvariantCultureIgnoreCase))
                    {
                        iconUri = @"pack://application:,,,/GalveRia.NetSuite;component/Images/CellTextValue.png";
                    }
                    else if (typeName.StartsWith($"{AdaptorPrefix}:CellTextField", StringComparison.InvariantCultureIgnoreCase))
                    {
                        iconUri = @"pack://application:,,,/GalveRia.NetSuite;component/Images/CellTextFields.png";
                    }
                    else
                    {
                        // Tracks whether a configured type name matched, so the default image is
                        // set only when none did.
                        var isFound = false;

                        // The first type name whose header prefix matches wins, and its name
                        // becomes part of the image file name, for example "Department" gives
                        // "NetSuiteDepartment.png".
                        foreach (var typeNameMatch in NetSuiteConstants.Instance.TypeNames)
                        {
                            if (typeName.StartsWith($"{AdaptorPrefix}:{typeNameMatch}Header", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iconUri = $"pack://application:,,,/GalveRia.NetSuite;component/Images/NetSuite{typeNameMatch}.png";
                                isFound = true;
                                break;
                            }
                        }

                        // Any type name not matched above gets the default image.
                        if (!isFound)
                        {
                            iconUri = @"pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png";                       
                        }
                    }

                    break;
            }

            return iconUri;
        }

        /// <summary>
        /// Returns the data object's own type, or the default monetary type when there is no data
        /// object; the node type name is not read.
        /// </summary>
        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            return dataObject == null ? GetDefaultActualTypeName() : dataObject.Type;
        }

        /// <summary>
        /// The type given to data objects created by GetDataObject and returned when no data object
        /// exists.
        /// </summary>
        public string GetDefaultActualTypeName()
        {
            return "xbrli:monetaryItemType";
        }

        /// <summary>
        /// Writes the UniqueId of the first connection with an open application into ConnectionId.
        /// When none is open the object is returned unchanged, keeping any earlier ConnectionId.
        /// </summary>
        private IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<NetSuiteDataConnection> connections)
        {
            // Order follows the given sequence, so the first open connection in the document's
            // list is chosen.
            var firstOpenConnection = connections.FirstOrDefault(conn => conn.ConnectionState == NetSuiteConnectionState.ApplicationOpen);

            if (firstOpenConnection != null)
            {
                returnObj.Configuration["ConnectionId"] = firstOpenConnection.UniqueId;
            }

            return returnObj;
        }

        /// <summary>
        /// Returns the resource text for a built-in dimension name. Any other name, including
        /// custom segments, gives an empty string.
        /// </summary>
        private string GetDimensionText(string dimensionName)
        {
            var dimensionText = string.Empty;

            switch (dimensionName)
            {
                case "Account":
                    dimensionText = Resources.NetSuiteDataAdaptorAccountText;
                    break;
                case "Entity":
                    dimensionText = Resources.NetSuiteDataAdaptorEntityText;
                    break;
                case "Classification":
                    dimensionText = Resources.NetSuiteDataAdaptorClassText;
                    break;
                case "Department":
                    dimensionText = Resources.NetSuiteDataAdaptorDepartmentText;
                    break;
                case "Location":
                    dimensionText = Resources.NetSuiteDataAdaptorLocationText;
                    break;
            }
            
            return dimensionText;
        }

        /// <summary>
        /// Keeps only the NetSuite connections from a mixed list and forwards them to the private
        /// overload above, which picks the first open one.
        /// </summary>
        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            return SetDefaultConnection(returnObj, connections.OfType<NetSuiteDataConnection>());
        }

        /// <summary>
        /// Explicit interface member that defers to the base class check.
        /// </summary>
        bool IDataAdaptor.CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            return base.CheckConnectionNotInUse(document, connection);
        }

        /// <summary>
        /// Forwards to the private overload of the same name, which does all the work; the ref
        /// argument is passed on and is never reassigned here.
        /// </summary>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            return RefreshLinksValues(document, statusItem, anchorIdsToPerformRefreshLinksOn);
        }

        /// <summary>
        /// Turns a tree node type chosen for tagging into a data object. The type holds a dimension
        /// prefix, a path and a connection id separated by '#', for example
        /// "netsuite:AccountHeader#Assets/Cash#c1" gives path "Assets/Cash" and connection "c1".
        /// Account types can create a new data object; other dimensions only update the path on an
        /// existing object already bound to the same connection. When updateValue is set, the value
        /// is read from NetSuite and written to the returned object.
        /// </summary>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            // Starts from the anchor's existing data object, or null when there is no anchor or it
            // has no data.
            var dataObject = tagAnchor?.Data;
            
            // Null when the type has none of the known dimension prefixes; such a type changes no
            // dimension path below.
            NetSuiteDimensionType? dimensionTypeValue = GetDimensionType(type);
            
            // True only when the object exists and its ConnectionId equals the connection id taken
            // from the type.
            bool HasCurrentAdaptor(IGenericDataObject it, string connectionId)
            {
                return it != null && it.Configuration.ContainsKey("ConnectionId") && it.Configuration["ConnectionId"] == connectionId;
            }
            
            // The connection id is the text after the last '#', so a type with one '#' gives
            // "netsuite:AccountHeader#c1" an empty path and connection id "c1".
            int indexPathStart = type.LastIndexOf('#');
            string connectionId = type.Substring(indexPathStart + 1);
            
            // Non-account types are returned early unless the existing object is bound to this
            // connection. So the connection mismatch branch below is reached only for account
            // types.
            if (!HasCurrentAdaptor(dataObject, connectionId) && (dimensionTypeValue != NetSuiteDimensionType.Account))
            {
                return dataObject;
            }

            NetSuiteDataConnection netSuiteConnection = null;
            bool connectionIdAndDataObjectAreMatching = false;
                
            // Decides whether the existing object can be kept. Without a ConnectionId it is
            // dropped; with a different connection it is kept only when both connections exist in
            // the document and compare as equal.
            if (dataObject != null)
            {
                // Dropping the object here means an account type will build a fresh one below.
                if (!dataObject.Configuration.TryGetValue("ConnectionId", out var dataObjectConnectionId) || string.IsNullOrEmpty(dataObjectConnectionId))
                {
                    dataObject = null;
                }
                else
                {
                    // The ids differ, which happens only for account types here; the two
                    // connections are looked up by id and by this adaptor's name.
                    if (connectionId != dataObject.Configuration["ConnectionId"])
                    {
                        // localConnection is the one named in the type; tagConnection is the one
                        // the existing object points to.
                        var localConnection = document.Connections.Items.FirstOrDefault(c => c.UniqueId == connectionId && c.ConnectionType == GetInfo().AdaptorName);
                        var tagConnection = document.Connections.Items.FirstOrDefault(c => c.UniqueId == dataObject.Configuration["ConnectionId"] && c.ConnectionType == GetInfo().AdaptorName);
                        if (tagConnection != null && localConnection != null)
                        {
                            // Either connection may still be a generic instance, so each is
                            // converted through the factory when it is not already typed.
                            netSuiteConnection = tagConnection as NetSuiteDataConnection ?? _connectionFactory.CreateFrom(tagConnection);
                            var selectedNetSuiteConnection = localConnection as NetSuiteDataConnection ?? _connectionFactory.CreateFrom(localConnection);
    
                            // When the two connections are not equal the existing object is
                            // discarded and the selected connection is used, so the account object
                            // below is rebuilt for the new connection.
                            if (!netSuiteConnection.CheckConnectionEquals(selectedNetSuiteConnection))
                            {
                                dataObject = null;
                                netSuiteConnection = selectedNetSuiteConnection;
                            }
    
                            // This is set whenever both connections were found, even if the data
                            // object was dropped. In that case netSuiteConnection is the selected
                            // connection and the lookup by the selected id below is skipped.
                            connectionIdAndDataObjectAreMatching = true;
                        }
                        else
                        {
                            // If either connection is missing from the document, the existing
                            // object is discarded.
                            dataObject = null;
                        }
                    }
                }
            }
            
            // Resolves the connection by the id in the type whenever it was not already settled in
            // the mismatch branch, accepting any connection type the provider supports.
            if (!connectionIdAndDataObjectAreMatching)
            {
                // Finds nothing when the id is unknown, leaving netSuiteConnection null, in which
                // case no path update and no value read happen below.
                var connection = document.Connections.Items.FirstOrDefault(c => c.UniqueId == connectionId && NetSuiteConnectionProvider.SupportedConnectionTypes.Contains(c.ConnectionType));
                if (connection != null)
                {
                    netSuiteConnection = connection as NetSuiteDataConnection ?? _connectionFactory.CreateFrom(connection);
                }
            }

            // Only account types get a fresh object; for other dimensions returnDataObject stays
            // null and the method returns the existing object.
            var returnDataObject = dimensionTypeValue == NetSuiteDimensionType.Account ? GetDataObject(null, type) : null;
            
            // The path is the text between the first and the last '#', so both separators must be
            // present for a non-empty path.
            int indexTypeStart = type.IndexOf('#');
            string pathValue = type.Substring(indexTypeStart + 1, indexPathStart - (indexTypeStart + 1));

            // Builds a new account object: it binds the connection and account path, stores the
            // tag text and context, and clears the other dimension paths so that
            // GetMappedValueDataObjects later fills them from the connection and entity mapping.
            if (dataObject == null && dimensionTypeValue == NetSuiteDimensionType.Account)
            {
                returnDataObject.Configuration["ConnectionId"] = connectionId;
                returnDataObject.Configuration[NetSuiteConstants.Instance.AccountPath] = pathValue;
                returnDataObject.Value = text;
                returnDataObject.TaggingContext = taggingContext;

                // First() throws only when the document has no entity. The mapped value computed
                // here is not stored.
                var entity = document.Entities.First();
                MappingService.GetMappedValue(MappingIdentifierType.EntityIdentifier, netSuiteConnection.UniqueId, entity.EntityIdentifier, false);

                // Empty paths here are what GetMappedValueDataObjects treats as not set.
                returnDataObject.Configuration[NetSuiteConstants.Instance.EntityPath] = string.Empty;
                returnDataObject.Configuration[NetSuiteConstants.Instance.DepartmentPath] = string.Empty;
                returnDataObject.Configuration[NetSuiteConstants.Instance.ClassificationPath] = string.Empty;
                returnDataObject.Configuration[NetSuiteConstants.Instance.LocationPath] = string.Empty;

                // Each custom dimension key gets the placeholder "[key]" as its path, for example
                // key "Region" gives "RegionPath" set to "[Region]".
                foreach (var (key, _) in netSuiteConnection.GetCustomDimensionNamesAndUniqueNames())
                {
                    returnDataObject.Configuration[$"{key}Path"] = $"[{key}]";
                }
            }
            
            // Everything below needs a resolved connection, both the dimension updates and the
            // value read.
            if (netSuiteConnection != null)
            {
                // Only an existing object with a known dimension is updated; a newly built account
                // object already got its paths above.
                if (dataObject != null && dimensionTypeValue != null)
                {
                    switch (dimensionTypeValue)
                    {
                        case NetSuiteDimensionType.Account:
                            // The path is applied only when its last label names an account in the
                            // connection's metadata; an unknown label leaves the object's path
                            // unchanged. Custom dimension paths are reset to their placeholders.
                            if (netSuiteConnection.MetaData.Accounts.TryFindByLabel(NetSuiteHelper.GetLabelsFromPath(pathValue).Last()) != null)
                            {
                                dataObject.Configuration[NetSuiteConstants.Instance.AccountPath] = pathValue;
                            
                                foreach (var (key, _) in netSuiteConnection.GetCustomDimensionNamesAndUniqueNames())
                                {
                                    dataObject.Configuration[$"{key}Path"] = $"[{key}]";
                                }
                            }

                            break;

                        case NetSuiteDimensionType.CustomSegment:
                            // The character at index 28, which directly follows the 28-character
                            // prefix "netsuite:CustomSegmentHeader", is parsed as a one-based
                            // index into the connection's custom segments; the segment's label
                            // names the key that gets the path.
                            int customIndex = int.Parse(type.Substring(28, 1));
                            var propName = netSuiteConnection.MetaData.CustomSegments[customIndex - 1].Label;
                            dataObject.Configuration[$"{propName}Path"] = pathValue;
                            break;

                        case NetSuiteDimensionType.Entity:
                            // Entity, department, classification and location paths follow the
                            // account pattern: they are set only when the last label of the path
                            // exists in the matching metadata list.
                            if (netSuiteConnection.MetaData.Entities.TryFindByLabel(NetSuiteHelper.GetLabelsFromPath(pathValue).Last()) != null)
                            {
                                dataObject.Configuration[NetSuiteConstants.Instance.EntityPath] = pathValue;
                            }

                            break;

                        case NetSuiteDimensionType.Department:
                            if (netSuiteConnection.MetaData.Departments.TryFindByLabel(NetSuiteHelper.GetLabelsFromPath(pathValue).Last()) != null)
                            {
                                dataObject.Configuration[NetSuiteConstants.Instance.DepartmentPath] = pathValue;
                            }

                            break;

                        case NetSuiteDimensionType.Classification:
                            if (netSuiteConnection.MetaData.Classifications.TryFindByLabel(NetSuiteHelper.GetLabelsFromPath(pathValue).Last()) != null)
                            {
                                dataObject.Configuration[NetSuiteConstants.Instance.ClassificationPath] = pathValue;
                            }

                            break;

                        case NetSuiteDimensionType.Location:
                            if (netSuiteConnection.MetaData.Locations.TryFindByLabel(NetSuiteHelper.GetLabelsFromPath(pathValue).Last()) != null)
                            {
                                dataObject.Configuration[NetSuiteConstants.Instance.LocationPath] = pathValue;
                            }

                            break;

                        default:
                            break;
                    }
                }
                
                // Reads the value from a clone with its blank dimensions filled in, so the object
                // that is returned keeps its own paths.
                if (updateValue)
                {
                    // A null or non-ValueItem cell result gives a null formatted value.
                    var formattedValue = (netSuiteConnection.GetCellData(GetMappedValueDataObjects(dataObject ?? returnDataObject, document, netSuiteConnection)) as ValueItem)?.FormattedValue;
                    var valueDataType = ValidationService.GetTagDataType((dataObject ?? returnDataObject).Type);
                    
                    // A missing value becomes an empty string before culture formatting.
                    var valueToSet = formattedValue ?? string.Empty;
    
                    string cultureBasedValue = DataService.GetFormatCultureBasedValue(string.Empty, (dataObject ?? returnDataObject).Type, valueToSet);
                    // For numeric types in documents that are not DPM documents, an empty result
                    // is stored as "0".
                    if (valueDataType == DataType.Numeric && string.IsNullOrEmpty(cultureBasedValue) && !document.IsDPMDocument)
                    {
                        cultureBasedValue = "0";
                    }

                    (dataObject ?? returnDataObject).Value = cultureBasedValue;
                }
            }

            // Returns the existing object when one was kept, otherwise the new account object, and
            // null for non-account types with no existing object.
            return dataObject ?? returnDataObject;
        }

        /// <summary>
        /// Maps a type name to its dimension by case-insensitive prefix, for example
        /// "NETSUITE:LOCATIONHEADER#x#c1" gives Location. Returns null when no prefix matches.
        /// </summary>
        public static NetSuiteDimensionType? GetDimensionType(string typeName)
        {
            // SingleOrDefault is enough here because the dictionary keys are not prefixes of one
            // another, so at most one matches.
            return TypeToDimensionType.Where(dt => typeName.StartsWith(dt.Key, StringComparison.InvariantCultureIgnoreCase)).Select(dt => (NetSuiteDimensionType?)dt.Value).SingleOrDefault();
        }

        /// <summary>
        /// Returns a clone of the data object with blank dimension paths filled in for a cell read.
        /// Department, classification and location come from the connection's point-of-view
        /// settings; the entity comes from the entity mapping of the tagging context's entity. With
        /// a null connection the clone is returned unchanged.
        /// </summary>
        public IGenericDataObject GetMappedValueDataObjects(IGenericDataObject genericDataObject, IRatDocument document, NetSuiteDataConnection connection)
        {
            // Cloning keeps the caller's object unchanged; RefreshLinksValues passes anchor data
            // here and must not alter it.
            IGenericDataObject returnValue = _genericDataObjectFactory.Clone(genericDataObject);

            if (connection != null)
            {
                // Only empty paths are filled; a path set on the tag always wins over the
                // connection default.
                if (string.IsNullOrEmpty(returnValue.Configuration[NetSuiteConstants.Instance.DepartmentPath]))
                {
                    returnValue.Configuration[NetSuiteConstants.Instance.DepartmentPath] = connection.Configuration[Data.NetSuitePov.Department.Path];
                }

                if (string.IsNullOrEmpty(returnValue.Configuration[NetSuiteConstants.Instance.ClassificationPath]))
                {
                    returnValue.Configuration[NetSuiteConstants.Instance.ClassificationPath] = connection.Configuration[Data.NetSuitePov.Classification.Path];
                }

                if (string.IsNullOrEmpty(returnValue.Configuration[NetSuiteConstants.Instance.LocationPath]))
                {
                    returnValue.Configuration[NetSuiteConstants.Instance.LocationPath] = connection.Configuration[Data.NetSuitePov.Location.Path];
                }

                // The entity of the tagging context is mapped to a NetSuite entity label, split as
                // parent and child on '.'.
                if (string.IsNullOrEmpty(returnValue.Configuration[NetSuiteConstants.Instance.EntityPath]))
                {
                    // Single requires exactly one document entity with the tagging context's
                    // entity id.
                    var entity = document.Entities.Where(entity => entity.Id == returnValue.TaggingContext.EntityId).Single();
                    var mappedEntity = MappingService.GetMappedValue(MappingIdentifierType.EntityIdentifier, connection.UniqueId, entity.EntityIdentifier, false);

                    if (!string.IsNullOrEmpty(mappedEntity))
                    {
                        // For example a mapped value "Holding.Sub" uses "Holding" as parent and
                        // "Sub" as child; only the first two parts are read.
                        var mappedEntityValues = mappedEntity.Split('.');
                        var parentEntity = string.Empty;
                        var childEntity = string.Empty;

                        // Each part is kept only if a metadata entity has that label, so a missing
                        // parent leaves just the child.
                        if (mappedEntityValues.Count() > 1)
                        {
                            var parentNetSuiteEntity = connection.MetaData.Entities.TryFindByLabel(mappedEntityValues[0]);
                            if (parentNetSuiteEntity != null)
                            {
                                parentEntity = parentNetSuiteEntity.Label;
                            }
                            var childNetSuiteEntity = connection.MetaData.Entities.TryFindByLabel(mappedEntityValues[1]);
                            if (childNetSuiteEntity != null)
                            {
                                childEntity = childNetSuiteEntity.Label;
                            }
                        }
                        else
                        {
                            // With a single part there is no parent, and a label found in the
                            // metadata becomes the child.
                            var netSuiteEntity = connection.MetaData?.Entities.TryFindByLabel(mappedEntityValues[0]);
                            if (netSuiteEntity != null)
                            {
                                childEntity = netSuiteEntity.Label;
                            }
                        }

                        // Builds "Parent/Child" when a parent was found, otherwise only the child
                        // label. If neither was found, the entity path is set to an empty string.
                        var entityLabel = new StringBuilder();
                        if (!string.IsNullOrEmpty(parentEntity))
                        {
                            entityLabel.AppendFormat("{0}/", parentEntity);
                        }
                        entityLabel.Append(childEntity);
                        returnValue.Configuration[NetSuiteConstants.Instance.EntityPath] = entityLabel.ToString();
                    }
                }

                // The results are not used afterwards, so a missing or repeated period gives a
                // default here rather than throwing.
                var taggingContextPeriodCategory = document.Periods.Where(period => period.Id == returnValue.TaggingContext.PeriodId).Select(period => period.CategoryId).FirstOrDefault();
                var taggingContextPeriod = document.Periods.Where(period => period.Type == PeriodType.Duration &&
                                                            period.Role == TaxonomyData.PeriodRole.EndDate &&
                                                            period.IsDefault == true &&
                                                            period.CategoryId == taggingContextPeriodCategory).FirstOrDefault();
            }

            return returnValue;
        }

        /// <summary>
        /// Re-reads values for this adaptor's anchors, all of them when the id list is null, else
        /// only the listed ones. Anchors are grouped by ConnectionId and each group is read on its
        /// connection. It returns an UpdateValue action for every anchor whose newly read value
        /// differs from its stored value; anchor values are not changed here. Errors, progress and
        /// status go to statusItem, and collected messages are sent once at the end.
        /// </summary>
        private IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            var messages = new ConcurrentBag<MessageItem>();
            var returnValue = new ConcurrentBag<RefreshLinksActionItem>();
            var anchorItemsToPerformRefreshLinksOn = new List<ITagAnchor>();

            // A null list means every anchor of this adaptor, found by the class's full type name.
            if (anchorIdsToPerformRefreshLinksOn == null)
            {
                anchorItemsToPerformRefreshLinksOn = document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName).ToList();
            }
            else
            {
                anchorItemsToPerformRefreshLinksOn.AddRange(document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName, anchorIdsToPerformRefreshLinksOn));
            }

            // The total count drives both the progress message and the progress interval below.
            var totalItems = anchorItemsToPerformRefreshLinksOn.Count();
            var itemCounter = 0;

            // Get the TagAnchors that are grouped by the connection PovS
            var groupedAnchors = anchorItemsToPerformRefreshLinksOn.GroupBy(item => item.Data.Configuration["ConnectionId"]).ToList();

            // With 100 or more items progress is reported at fixed item steps; with fewer, each
            // item adds a larger share.
            var isLiniarProgressUpdate = totalItems >= 100;
            var progressValueUpdateInterval = GetProgressValueUpdateInterval(totalItems);

            // Each group holds the anchors of one connection id, so one connection is resolved and
            // checked per group.
            foreach (var connGroup in groupedAnchors)
            {
                // A group whose connection id is not in the document goes to the final else
                // branch, where all its items fail.
                var connection = document.Connections.Items.FirstOrDefault(conn => conn.UniqueId == connGroup.Key);
                var connectionGroupList = connGroup.ToList();

                if (connection != null)
                {
                    // A generic connection is converted through the factory, as in
                    // GetDataTagRootNode, but without replacing it in the document.
                    var netSuiteConnection = connection as NetSuiteDataConnection ?? _connectionFactory.CreateFrom(connection);

                    // A connection that is not open fails the whole group at once without reading
                    // any values.
                    if (netSuiteConnection.ConnectionState == NetSuiteConnectionState.ApplicationOpen)
                    {
                        var tasks = new List<Task>();
                        // With one chunk, chunkStep equals the group's count and the single task
                        // is both the first and the last chunk, so it works on the shared
                        // connection over the whole group.
                        var totalParallelChunksNumber = 1;
                        var chunkStep = connectionGroupList.Count / totalParallelChunksNumber;

                        for (var chunkIndex = 0; chunkIndex < totalParallelChunksNumber; chunkIndex++)
                        {
                            var localChunkIndex = chunkIndex;
                            // Each chunk runs as a task over the range from chunkStartIndex up to
                            // chunkEndIndex; the last chunk runs to the end of the list so that
                            // remainders are covered.
                            tasks.Add(Task.Factory.StartNew(() =>
                            {
                                var isFirstChunk = localChunkIndex == 0;
                                var isLastChunk = localChunkIndex == totalParallelChunksNumber - 1;
                                var chunkStartIndex = chunkStep * localChunkIndex;
                                var chunkEndIndex = !isLastChunk ? chunkStep * (localChunkIndex + 1) : connectionGroupList.Count;

                                // The first chunk uses the shared connection; any other chunk
                                // works on a cloned connection that it opens here and closes after
                                // its items.
                                var localNetSuiteConnection = isFirstChunk ? netSuiteConnection : netSuiteConnection.Clone() as NetSuiteDataConnection;
                                if (!isFirstChunk)
                                {
                                    localNetSuiteConnection.OpenConnectionToServer();
                                    localNetSuiteConnection.OpenApplication(false);
                                }

                                // Checked again on the chunk's own connection, since a cloned
                                // connection is opened inside the task.
                                if (localNetSuiteConnection.ConnectionState == NetSuiteConnectionState.ApplicationOpen)
                                {
                                    for (var itemIndex = chunkStartIndex; itemIndex < chunkEndIndex; itemIndex++)
                                    {
                                        var item = connectionGroupList[itemIndex];
                                        // The counter is shared by all chunk tasks, so it is
                                        // increased with Interlocked before being shown in the
                                        // status message.
                                        Interlocked.Increment(ref itemCounter);
                                        statusItem.StatusMessage = string.Format(Resources.RefreshLinksValuesProgressMessage,
                                            itemCounter.ToString("N0", System.Globalization.CultureInfo.CurrentUICulture),
                                            totalItems.ToString("N0", System.Globalization.CultureInfo.CurrentUICulture));

                                        try
                                        {
                                            // Reads on a clone with blank dimensions filled in, so
                                            // the anchor's own configuration is left as it was.
                                            var dataObject = GetMappedValueDataObjects(item.Data, document, localNetSuiteConnection);

                                            // An object the connection rejects fails the anchor
                                            // without any cell read.
                                            if (localNetSuiteConnection.DataObjectIsValid(dataObject))
                                            {
                                                var value = (localNetSuiteConnection.GetCellData(dataObject) as ValueItem)?.FormattedValue;

                                                // The raw read value is stored first and replaced
                                                // below by the validated value when validation
                                                // succeeds.
                                                item.Data.AdaptorLastReadValue = value;

                                                // The first tag, or null when there is none,
                                                // supplies the element name and taxonomy id used to
                                                // validate the value.
                                                var firstTag = item.Tags.DefaultIfEmpty(null).First();
                                                string elementName = string.Empty;
                                                string taxonomyId = string.Empty;

                                                if (firstTag != null)
                                                {
                                                    var xbrlTag = document.XbrlTags.Find(firstTag);
                                                    elementName = xbrlTag.ElementName;
                                                    taxonomyId = xbrlTag.TaxonomyId;
                                                }

                                                // Returns null when the read value does not pass
                                                // validation for the anchor's type.
                                                var itemDataObject = GetReadValueDataObject(document.FormatCulture, item.Data.Type, value, item.Data, elementName, taxonomyId, document.IsDPMDocument);

                                                // A valid value marks the anchor as passed, whether
                                                // or not it differs from the stored value.
                                                if (itemDataObject != null)
                                                {
                                                    item.Data.AdaptorLastReadValue = itemDataObject.Value;
                                                    item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Pass;

                                                    // An action is produced only when the value changed;
                                                    // the caller applies it, using the culture-formatted
                                                    // from and to values for display.
                                                    if (itemDataObject.Value != item.Data.Value)
                                                    {
                                                        returnValue.Add(new RefreshLinksActionItem
                                                        {
                                                            Action = RefreshLinksAction.UpdateValue,
                                                            Anchor = item,
                                                            ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(item, document),
                                                            FullSegmentName = GetFullSegmentName(document.Id, item),
                                                            AnchorRef = item.Id,
                                                            FromValue = DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, item.Data.Value),
                                                            FromDataObj = item.Data,
                                                            ToValue = DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, itemDataObject.Value),
                                                            ToDataObj = itemDataObject
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    // A value that fails validation registers an error
                                                    // and a message, but the anchor's status is not set
                                                    // here.
                                                    var message = string.Format(Resources.NetSuiteDataAdaptorValueNullMessage, localNetSuiteConnection.Name);
                                                    messages.Add(GetMessageItem(document, item, message));
                                                    statusItem.RegisterError();
                                                }
                                            }
                                            else
                                            {
                                                // Invalid selected members register an error and set
                                                // the anchor to Fail.
                                                var message = string.Format(Resources.NetSuiteDataAdaptorInvalidSelectedMembersMessage, localNetSuiteConnection.Name);
                                                messages.Add(GetMessageItem(document, item, message));
                                                statusItem.RegisterError();
                                                item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
                                            }

                                            // For 100 or more items, progress steps every
                                            // interval-th item of the group, for example 250 items
                                            // give an interval of 2 and a report at each even
                                            // index. For fewer items each item adds the interval,
                                            // for example 40 items add 2 each.
                                            if (isLiniarProgressUpdate)
                                            {
                                                if (itemIndex % progressValueUpdateInterval == 0)
                                                {
                                                    statusItem.ReportProgress();
                                                }
                                            }
                                            else
                                            {
                                                statusItem.ReportProgress(progressValueUpdateInterval);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any exception while reading one anchor fails only
                                            // that anchor; the loop goes on with the next item.
                                            var message = string.Format(Resources.NetSuiteDataAdaptorErrorOnFetchingValueMessage, localNetSuiteConnection.Name);
                                            messages.Add(GetMessageItem(document, item, message));
                                            statusItem.RegisterError();
                                            item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;

                                            Logger.ErrorFormat("HFM Data Adaptor - Refresh Links Values -Exception at AnchorID={0}, Type={1}", item.Id, item.Data.Type);
                                            Logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // The chunk's connection could not be opened, so every anchor
                                    // of the whole group is marked failed and the chunk's own item
                                    // count is added as errors.
                                    var message = string.Format(Resources.NetSuiteDataAdaptorConnectionNotOpenMessage, localNetSuiteConnection.Name);
                                    messages.Add(GetMessageItem(document, message));
                                    connectionGroupList.ForEach(item => item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail);

                                    var errorsFound = chunkEndIndex - chunkStartIndex;
                                    statusItem.ErrorsFound += errorsFound;
                                    statusItem.Status = RefreshLinksStatus.Failed;
                                    // Progress for skipped items follows the same scale as normal
                                    // reporting: count divided by the interval for large runs,
                                    // count times the interval for small runs, in integer
                                    // arithmetic.
                                    statusItem.PercentageComplete += isLiniarProgressUpdate ? errorsFound / progressValueUpdateInterval :
                                                                                              errorsFound * progressValueUpdateInterval;
                                }

                                // Only a cloned connection is closed; the shared one stays open
                                // for later use.
                                if (!isFirstChunk)
                                {
                                    localNetSuiteConnection.CloseApplication();
                                    localNetSuiteConnection.CloseConnection();
                                }
                            }));
                        }

                        // Blocks until every chunk of this connection has finished before the next
                        // connection group starts.
                        Task.WaitAll(tasks.ToArray());
                    }
                    else
                    {
                        // The group's connection is known but not open, so the whole group fails
                        // at once and progress moves by the group's size.
                        var message = String.Format(Resources.NetSuiteDataAdaptorConnectionNotOpenMessage, netSuiteConnection.Name);
                        messages.Add(GetMessageItem(document, message));
                        connectionGroupList.ForEach(item => item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail);
                        // Each anchor in the group counts as one error.
                        statusItem.ErrorsFound += connectionGroupList.Count;
                        statusItem.Status = RefreshLinksStatus.Failed;
                        statusItem.PercentageComplete += isLiniarProgressUpdate ? connectionGroupList.Count / progressValueUpdateInterval :
                                                                                   connectionGroupList.Count * progressValueUpdateInterval;
                    }
                }
                else
                {
                    // Connection is null, mark as failed
                    foreach (var item in connectionGroupList)
                    {
                        // No connection with the group's id exists, so each anchor fails with its
                        // own message.
                        item.Data.AdaptorStatus = Common.Enums.DataAdaptorStatus.Fail;
                        messages.Add(GetMessageItem(document, item, Resources.NetSuiteDataAdaptorConnectionNullMessage));
                    }

                    // Counts and progress advance as for a closed connection.
                    statusItem.ErrorsFound += connectionGroupList.Count;
                    statusItem.Status = RefreshLinksStatus.Failed;
                    statusItem.PercentageComplete += isLiniarProgressUpdate ? connectionGroupList.Count / progressValueUpdateInterval :
                                                                               connectionGroupList.Count * progressValueUpdateInterval;
                }

            }

            // If there were no anchors grouped, the progress needs to be set to 100% to signal completion
            if (groupedAnchors.Count == 0)
            {
                // With no groups nothing reported progress, so completion is set here directly.
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;
            }

            // Report refresh links complete message
            if (anchorItemsToPerformRefreshLinksOn.Count > 0)
            {
                // Counts in the summary message are formatted with the document's format culture.
                var culture = new System.Globalization.CultureInfo(document.FormatCulture);

                // A Done or AbortedOrDoneSomeErrors status gives the success summary; any other
                // status, including Failed from a group, gives the error summary with the error
                // count.
                if (statusItem.Status == RefreshLinksStatus.Done ||
                    statusItem.Status == RefreshLinksStatus.AbortedOrDoneSomeErrors)
                {
                    messages.Add(new MessageItem
                    {
                        Category = MessageCategoryType.DataAdaptorRefresh,
                        Date = DateTime.Now,
                        Status = MessageItemStatusEnum.Done,
                        Message = string.Format(Resources.NetSuiteRefreshLinksValuesSuccessMessage,
                                                anchorItemsToPerformRefreshLinksOn.Count.ToString(culture.NumberFormat))
                    });
                }
                else
                {
                    // Reports the number of anchors processed and the number of errors found.
                    messages.Add(new MessageItem
                    {
                        Category = MessageCategoryType.DataAdaptorRefresh,
                        Date = DateTime.Now,
                        Status = MessageItemStatusEnum.Error,
                        Message = string.Format(Resources.NetSuiteRefreshLinksValuesNotSuccessMessage,
                        anchorItemsToPerformRefreshLinksOn.Count.ToString(culture.NumberFormat),
                        statusItem.ErrorsFound.ToString(culture.NumberFormat))
                    });
                }
            }

            // Messages from all groups and tasks are sent together, in date order.
            SendMessages(messages.OrderBy(message => message.Date));

            // The bag is copied to a list, so the order of actions follows the bag and not the
            // anchor order.
            return returnValue.ToList();
        }

        /// <summary>
        /// For values that were 100 or more the percentage complete is incremented linearly, from those below it uses
        /// a calculation to increment the percentage to 100% for a total of 100 iterations for the progress bar.
        /// </summary>
        /// <param name="totalItems">The number of items to be updated</param>
        /// <returns></returns>
        private static int GetProgressValueUpdateInterval(int totalItems)
        {
            // Zero items returns 100, which avoids division by zero below.
            if (totalItems == 0)
            {
                return 100;
            }
            else if (totalItems < 100)
            {
                // Below 100 items the interval is the percentage added per item, for example 40
                // items give 2 and 7 items give 14.
                return 100 / totalItems;
            }
            else
            {
                // From 100 items up it is the number of items per progress step, for example 250
                // items give 2.
                return totalItems / 100;
            }
        }

        /// <summary>
        /// Validates a value read from NetSuite against the anchor's type and element, and returns
        /// a new data object copied from the anchor with the formatted value, or null when the
        /// value is invalid.
        /// </summary>
        private IGenericDataObject GetReadValueDataObject(string culture, string typeName, string value, IGenericDataObject fromDataObj, string elementName, string taxonomyId, bool isDPMDocument)
        {
            IGenericDataObject returnDataObject = null;

            // Outside DPM documents an empty read value is treated as "0" before validation.
            if (!isDPMDocument && string.IsNullOrEmpty(value))
            {
                value = "0";
            }

            // The data type is resolved with the taxonomy id so that enumeration and QName
            // elements are recognised.
            var fromDataObjType = ValidationService.GetTagDataType(fromDataObj.Type, taxonomyId);
            var technicalMember = value;
            // For enumeration and QName types, the value is mapped to its QName technical value when
            // one is present, before it is validated.
            if (fromDataObjType == DataType.Enumeration || fromDataObjType == DataType.QName)
            {
                technicalMember = ValidationService.GetQnameTechnicalValueIfPresent(typeName, elementName, taxonomyId, isDPMDocument, value);
            }

            // Validation uses the technical value, so an enumeration or QName label is checked as
            // its technical form.
            if (ValidationService.ValidateValue(string.Empty, technicalMember, fromDataObj.Type, elementName, taxonomyId, isDPMDocument).IsValid)
            {
                // A fresh object from GetDataObject, filled by copying the anchor's data, so the
                // anchor object itself is not modified.
                returnDataObject = GetDataObject(null, string.Empty);
                returnDataObject.CopyDataFrom(fromDataObj);
                returnDataObject.Value = DataService.GetFormatCultureBasedValue(string.Empty, fromDataObj.Type, technicalMember);
                returnDataObject.FormattedDisplayValue = ValidationService.GetFormattedValue(returnDataObject, taxonomyId, isDPMDocument);
                // The same value is formatted twice: once for display and once for XBRL output.
                returnDataObject.FormattedXbrlValue = ValidationService.GetFormattedValue(returnDataObject, taxonomyId, true, elementName, isDPMDocument);
            }

            return returnDataObject;
        }
    }
}
