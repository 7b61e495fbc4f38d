/*
 * Connects an Essbase-style data connection to the document's generic data-object model. It builds
 * generic data objects and fills their per-dimension configuration from a parsed tag type. It
 * reads cell values through a typed connection and validates them, and it produces refresh action
 * items when a read value differs from the stored one. Connections are looked up on the document
 * by unique id and adaptor name, then converted to EssbaseDataConnection by the connection
 * factory. Refresh work goes to the injected refresh-links service, which receives this adaptor so
 * it can call back into the internal helpers here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using Common.Enums;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DocumentSegments.Contracts;
using Essbase.Data;
using static Essbase.Enums;
using Essbase.Properties;
using Essbase.Services;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;

namespace Essbase
{
    /// <summary>
    /// Provides methods to read a value from an Essbase provider.
    /// </summary>
    [LicensedAdaptor]
    public class EssbaseDataAdaptor : BaseDataAdaptor, IDataAdaptor, IDataTagProvider
    {
        private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;
        private readonly Func<EssbaseMultiAdaptorConfigurationViewModel> _essbaseMultiAdaptorConfigurationViewModelFactory;
        private readonly Func<EssbaseDataAdaptorConfigurationViewModel> _essbaseDataAdaptorConfigurationViewModelFactory;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// Receives this adaptor instance in RefreshLinksValues, which lets it reach
        /// CreateRefreshLinksItem and GetReadValueDataObject.
        /// </summary>
        private readonly RefreshLinks.IEssbaseRefreshLinksService _essbaseRefreshLinksService;
        private readonly IDataObjectCompleter _dataObjectCompleter;

        /// <summary>
        /// Static, so the list of mapping identifier types is available without creating an
        /// adaptor; it is the same list the multi-row configuration rows expose.
        /// </summary>
        public static IReadOnlyList<MappingIdentifierType> MappingTypes { get; } = EssbaseMultiAdaptorConfigurationRowViewModel.AvailableMappingTypes;

        public EssbaseDataAdaptor(
            Func<EssbaseMultiAdaptorConfigurationViewModel> essbaseMultiAdaptorConfigurationViewModelFactory,
            Func<EssbaseDataAdaptorConfigurationViewModel> essbaseDataAdaptorConfigurationViewModelFactory,
            IMappingService mappingService,
            IDataService dataService,
            IValidationService validationService,
            IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
            IGenericDataObjectFactory genericDataObjectFactory,
            IRaSegmentHierarchyService segmentHierarchyService,
            global::Services.Contracts.Tagging.IAnchorPositionService anchorPositionService,
            ITagAnchorNamingService tagAnchorNamingService,
            IRatDocumentsRepository ratDocumentsRepository,
            RefreshLinks.IEssbaseRefreshLinksService essbaseRefreshLinksService,
            IDataObjectCompleter dataObjectCompleter)
            : base(
                dataService,
                mappingService,
                validationService,
                segmentHierarchyService,
                ratDocumentsRepository,
                anchorPositionService)
        {
            // Each guard throws before any field is assigned, so construction either fails early
            // or completes with these dependencies set.
            Ensure.That(essbaseMultiAdaptorConfigurationViewModelFactory, nameof(essbaseMultiAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(essbaseDataAdaptorConfigurationViewModelFactory, nameof(essbaseDataAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(essbaseDataConnectionFactory, nameof(essbaseDataConnectionFactory)).IsNotNull();
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();
            Ensure.That(essbaseRefreshLinksService, nameof(essbaseRefreshLinksService)).IsNotNull();

            _essbaseMultiAdaptorConfigurationViewModelFactory = essbaseMultiAdaptorConfigurationViewModelFactory;
            _essbaseDataAdaptorConfigurationViewModelFactory = essbaseDataAdaptorConfigurationViewModelFactory;
            _essbaseDataConnectionFactory = essbaseDataConnectionFactory;
            _genericDataObjectFactory = genericDataObjectFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            _essbaseRefreshLinksService = essbaseRefreshLinksService;
            _dataObjectCompleter = dataObjectCompleter;
        }

        /// <summary>
        /// This method wraps the essbase data object into a standard, generic, data object.
        /// Some meta data about the adaptor is stored on this generic data object.
        /// </summary>
        /// <param name="dataObject">The potentially empty data object.</param>
        /// <param name="type">Type of data object, e.g. "monetary".</param>
        /// <returns>A fully populated data object containing all information to retrieve value.</returns>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            // A null input gets a fresh object whose Type is the default monetary item type. An
            // existing object keeps its Type and Value but loses every configuration entry, so
            // dimension keys from an earlier configuration do not carry over.
            if (dataObject == null)
            {
                dataObject = _genericDataObjectFactory.Create();
                dataObject.Type = GetDefaultActualTypeName(type);
            }
            else
            {
                dataObject.Configuration.Clear();
            }

            // The adaptor's full type name is stored on the object. The flags disable direct value
            // editing while enabling source and destination scale, significant decimals, rounding
            // adjustment and transformation rules.
            dataObject.AdaptorType = GetType().FullName;
            dataObject.IsValueEnabled = false;
            dataObject.IsSourceScaleEnabled = true;
            dataObject.IsDestinationScaleEnabled = true;
            dataObject.IsSignificantDecimalsEnabled = true;
            dataObject.IsRoundingAdjustmentEnabled = true;
            dataObject.IsTransformationRuleEnabled = true;
            dataObject.LinkSourceAndDestinationScale = false;
            dataObject.SupportsConfiguration = true;

            return dataObject;
        }

        /// <summary>
        /// Reads value from data source and returns a list of <see cref="RefreshLinksActionItem"/> that needs to be processed
        /// </summary>
        /// <param name="document">Rat Document</param>
        /// <param name="statusItem">Reference to <see cref="RefreshLinksStatusItem"/> updated by Adaptor itself to let client know the completion status</param>
        /// <param name="anchorIdsToRefresh">List of anchors needs to be refreshed</param>
        /// <returns></returns>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh)
        {
            // The service gets this instance as well as the call's arguments.
            return _essbaseRefreshLinksService.RefreshLinksValues(this, document, statusItem, anchorIdsToRefresh);
        }

        /// <summary>
        /// Always records the read value as the anchor's last adaptor value and marks the anchor
        /// Pass, even when nothing changes.
        /// </summary>
        internal RefreshLinksActionItem CreateRefreshLinksItem(ITagAnchor item, IGenericDataObject readValueString, IRatDocument document)
        {
            item.Data.AdaptorLastReadValue = readValueString.Value;
            item.Data.AdaptorStatus = DataAdaptorStatus.Pass;

            // Plain string comparison, so formatting differences count as changes. For example, a
            // stored "100" and a read "100" return null, while a stored "100" and a read "100.0"
            // produce an UpdateValue item. From and To are formatted with the document culture for
            // display, while the data objects themselves are passed as they are.
            if (readValueString.Value != item.Data.Value)
            {
                return new RefreshLinksActionItem
                {
                    Action = RefreshLinksAction.UpdateValue,
                    Anchor = item,
                    ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(item, document),
                    FullSegmentName = GetFullSegmentName(document.Id, item),
                    AnchorRef = item.Id,
                    FromValue = DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, item.Data.Value),
                    FromDataObj = item.Data,
                    ToValue = DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, readValueString.Value),
                    ToDataObj = readValueString
                };
            }

            // Null means the anchor needs no update.
            return null;
        }

        internal IGenericDataObject GetReadValueDataObject(string readValue, ITagAnchor item, IGenericDataObject completeDataObject, IRatDocument document)
        {
            // Only the anchor's first tag supplies the element name and taxonomy id; an untagged
            // anchor passes empty strings to validation. Any tag id on the anchor must resolve in
            // document.XbrlTags, because the result of Find is used directly.
            var firstOrDefaultTag = item.Tags.FirstOrDefault();
            string elementName = string.Empty;
            string taxonomyId = string.Empty;
            if (firstOrDefaultTag != null)
            {
                var tag = document.XbrlTags.Find(firstOrDefaultTag);
                elementName = tag.ElementName;
                taxonomyId = tag.TaxonomyId;
            }

            return this.GetReadValueDataObject(item.Data.Type, readValue, completeDataObject, elementName, taxonomyId, document.IsDPMDocument);
        }

        /// <summary>
        /// The ref parameter is never reassigned, so the caller keeps the same status object, and
        /// progress is reported through that object.
        /// </summary>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            return RefreshLinksValues(document, statusItem, anchorIdsToPerformRefreshLinksOn);
        }

        private IGenericDataObject GetReadValueDataObject(string typeName, string value, IGenericDataObject completeDataObject, string elementName, string taxonomyId, bool isDPMDocument)
        {
            // Outside DPM documents a null or empty read becomes "0" before validation; DPM
            // documents keep the empty value and validate it as is.
            if (!isDPMDocument && string.IsNullOrEmpty(value))
            {
                value = "0";
            }

            // Boolean and date tags convert the raw value through the QName technical-value
            // lookup; every other type is validated unchanged.
            var type = this.ValidationService.GetTagDataType(completeDataObject.Type, taxonomyId);
            var targetValue = type == DataType.Boolean || type == DataType.Date
                                  ? this.ValidationService.GetQnameTechnicalValueIfPresent(
                                      typeName, elementName, taxonomyId, isDPMDocument, value)
                                  : value;
            var validationResult = this.ValidationService.ValidateValue(
                string.Empty,
                targetValue,
                completeDataObject.Type,
                elementName,
                taxonomyId,
                isDPMDocument);
            // A value that fails validation yields null, and completeDataObject is left
            // unmodified.
            if (!validationResult.IsValid)
            {
                return null;
            }

            // The stored value is normalised with an empty culture string. Two formatted forms are
            // then derived from it: one for display and one for XBRL output, the second of which
            // also gets the element name. The same instance is returned.
            completeDataObject.Value = this.DataService.GetFormatCultureBasedValue(string.Empty, completeDataObject.Type, targetValue);
            completeDataObject.FormattedDisplayValue = this.ValidationService.GetFormattedValue(completeDataObject, taxonomyId, isDPMDocument);
            completeDataObject.FormattedXbrlValue = this.ValidationService.GetFormattedValue(completeDataObject, taxonomyId, true, elementName, isDPMDocument);

            return completeDataObject;
        }

        /// <summary>
        /// The info that describes the DataAdaptor.
        /// </summary>
        public static DataAdaptorInfo Info { get; } = new DataAdaptorInfo(
            EssbaseConnectionProvider.ConnectionType,
            EssbaseConnectionProvider.ConnectionType,
            @"pack://application:,,,/GalveRia.Essbase;component/Images/Essbase16.png",
            "/GalveRia.Professional;component/src/Essbase/AdaptorResources.xaml",
            typeof(EssbaseDataAdaptor).FullName,
            true,
            true,
            true,
            typeof(EssbaseConnectionProvider).AssemblyQualifiedName,
            "ess:",
            global::Data.Enums.DataAdaptorOrder.Essbase,
            false);

        /// <summary>
        /// Every adaptor instance returns the same static Info object.
        /// </summary>
        public override DataAdaptorInfo GetInfo()
        {
            return Info;
        }

        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            // Each call goes to the injected factory; whether instances are shared is up to that
            // factory.
            return _essbaseDataAdaptorConfigurationViewModelFactory();
        }

        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _essbaseMultiAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Returns an empty list when the document has no connections of this provider. Otherwise
        /// it returns a single non-usable header root whose children are the open connections only.
        /// The root is still returned, with no children, when connections exist but none is open.
        /// </summary>
        public List<TaxonomyData.TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            var taxonomyNodes = new List<TaxonomyData.TaxonomyNodeSlim>();

            var root = new TaxonomyData.TaxonomyNodeSlim
            {
                DisplayLabel = GetInfo().DisplayName,
                IsUsable = false,
                IsAbstract = false,
                IsExpanded = false,
                Type = "ess:MainHeader"
            };

            // ToList takes a separate copy, which is what allows document.Connections to be
            // changed inside the loop below.
            var connections = DataService.GetAvailableConnections(document, typeof(EssbaseConnectionProvider).AssemblyQualifiedName).ToList();

            if (!connections.Any())
            {
                return taxonomyNodes;
            }

            foreach (var connection in connections)
            {
                // A connection that is not yet typed is replaced in document.Connections by a
                // typed one built by the factory, so later lookups on the document find the
                // EssbaseDataConnection.
                var essbaseConnection = connection as EssbaseDataConnection;
                if (essbaseConnection == null)
                {
                    document.Connections.Remove(connection);
                    essbaseConnection = _essbaseDataConnectionFactory.Create(connection);
                    document.Connections.Add(essbaseConnection);
                }
                if (essbaseConnection.ConnectionState == EssbaseConnectionState.ConnectionOpen)
                {
                    if (refreshData)
                    {
                        // Metadata is reloaded only when the caller asks for fresh data, using the
                        // ReloadFingerPrintMatched loading type.
                        essbaseConnection.LoadMetaDataIfNeeded(MetadataLoadingType.ReloadFingerPrintMatched);
                    }

                    root.Children.Add(
                        essbaseConnection.ToTaxonomyNodeSlim(
                            new KeyValuePair<string, string>(string.Empty, string.Empty), null));
                }
            }

            taxonomyNodes.Add(root);
            return taxonomyNodes;
        }

        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            // Takes the first typed connection in sequence order that is open; if there is none,
            // returnObj comes back with no connection id set.
            var essConnection = connections.OfType<EssbaseDataConnection>().FirstOrDefault(conn => conn.ConnectionState == EssbaseConnectionState.ConnectionOpen);
            if (essConnection != null)
            {
                GenericDataConnection.SetConnectionId(returnObj, essConnection.UniqueId);
            }
            return returnObj;
        }

        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            // This adaptor never opens a single-edit dialog for any node type.
            return false;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            // Always false, regardless of node type.
            return false;
        }

        public string GetTypeIcon(string typeName)
        {
            // EssMainHeader
            if (typeName == "ess:MainHeader")
            {
                return "pack://application:,,,/GalveRia.Essbase;component/Images/Essbase16.png";
            }
            // when type name marks a connection the icon is for connection
            // else the icon is to be for members
            return typeName.Contains("ess:Adaptor>TypeIsConnection") ? "pack://application:,,,/GalveRia.Essbase;component/Images/Connected.png" : "pack://application:,,,/GalveRia.Essbase;component/Images/EssbaseMember.png";
        }

        public string GetDefaultActualTypeName(string taxonomyNodeTypeName)
        {
            // The node type is ignored; every default is the monetary item type.
            return "xbrli:monetaryItemType";
        }

        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            // Only a missing data object falls back to the default; otherwise the object's own
            // Type is returned, even if it is null or empty.
            if (dataObject == null)
            {
                return GetDefaultActualTypeName(taxonomyNodeTypeName);
            }

            return dataObject.Type;
        }

        /// <summary>
        /// Parses the tag type into a connection id, a dimension and member values. If the anchor's
        /// stored connection is equivalent to the parsed one, the anchor's existing data object is
        /// reused and only the selected dimension's configuration is updated. Otherwise a reset
        /// object is prepared and every other cached dimension gets default members. With
        /// updateValue set, the cell is read and its value either stored or reported as an error
        /// message.
        /// </summary>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            var oldDataObject = tagAnchor?.Data;

            var typeInfo = EssbaseTypeInfo.Parse(type);
            // Null when there is no anchor or the anchor has no data; AreConnectionsEqual then
            // returns false unless the parsed id is also null.
            var oldConnectionId = oldDataObject != null ? GenericDataConnection.GetConnectionId(oldDataObject) : null;
            var isConnectionEqual = AreConnectionsEqual(oldConnectionId, typeInfo.ConnectionId, document);

            // When the connections are equal, newDataObject is the same instance as the anchor's
            // data, so every change below is made in place on that data.
            var newDataObject = isConnectionEqual ? oldDataObject : PrepareDataObject(oldDataObject, type, text, taggingContext, typeInfo.ConnectionId);

            // When isConnectionEqual is true the two ids are identical, so either one resolves the
            // same connection.
            var typedConnection = GetTypedConnection(document, isConnectionEqual ? oldConnectionId : typeInfo.ConnectionId);

            // An unknown dimension name gives null, which leaves the selected dimension's
            // configuration untouched.
            var currentDim = typedConnection.DimensionsCache.TryGetByUniqueName(typeInfo.Dimension);
            if (currentDim != null)
            {
                var currentKeys = GetConfigKeys(currentDim, typedConnection);

                SetConfigValues(newDataObject, currentKeys, typeInfo.MemberValues);
            }

            if (!isConnectionEqual)
            {
                // Set defaults for "other" dimensions
                var others = typedConnection.DimensionsCache.Except(currentDim.Yield());
                foreach (var dim in others)
                {
                    var keys = GetConfigKeys(dim, typedConnection);

                    var defaultTags = GetDimensionDefaultValues(dim);
                    SetConfigValues(newDataObject, keys, defaultTags);
                }
            }

            if (updateValue)
            {
                // The data object is passed through the mapping completer before the cell is read,
                // with the shared MappingFinder instance.
                var cellData = GetCellDataInfo(typedConnection, newDataObject, document, MappingFinder.Instance);
                // A null value marks a failed read. The object's value is then left as it was, and
                // only a message is sent.
                if (cellData.Value != null)
                {
                    // A value was read, update the data object
                    SetDataObjectValue(newDataObject, cellData.Value, document.IsDPMDocument);
                }
                else
                {
                    // An error occurred in getting the value, notify user
                    AddErrorMessage(cellData.ErrorInfo, document, tagAnchor);
                }
            }

            return newDataObject;
        }

        private bool AreConnectionsEqual(string oldConnectionId, string newConnectionId, IRatDocument document)
        {
            // Ids must match exactly first; for example, "A" and "B" return false at once without
            // any document lookup.
            if (newConnectionId != oldConnectionId)
            {
                return false;
            }

            var oldConnection = GetGenericConnection(document, oldConnectionId);
            var newConnection = GetGenericConnection(document, newConnectionId);
            // Both ids must resolve to a connection of this adaptor in the document; a missing
            // connection counts as not equal.
            if (oldConnection == null || newConnection == null)
            {
                return false;
            }

            var oldTyped = ToTypedConnection(oldConnection);
            var newTyped = ToTypedConnection(newConnection);

            // Equality is then decided by the typed connections' own CheckConnectionEquals.
            return oldTyped.CheckConnectionEquals(newTyped);
        }

        private EssbaseDataConnection GetTypedConnection(IRatDocument document, string connectionId)
        {
            var genericConnection = GetGenericConnection(document, connectionId);

            return ToTypedConnection(genericConnection);
        }

        private IGenericDataConnection GetGenericConnection(IRatDocument document, string connectionId)
        {
            // A match needs both the unique id and a ConnectionType equal to this adaptor's name;
            // if none matches, the result is null.
            return
                document.Connections.Items.FirstOrDefault(
                    c => c.UniqueId == connectionId && c.ConnectionType == GetInfo().AdaptorName);
        }

        private EssbaseDataConnection ToTypedConnection(IGenericDataConnection genericConnection)
        {
            // Conversion from the generic connection is left to the factory.
            return _essbaseDataConnectionFactory.FromGenericConnection(genericConnection);
        }

        private IGenericDataObject PrepareDataObject(IGenericDataObject oldDataObject, string type, string text, TaggingContext taggingContext, string connectionId)
        {
            // GetDataObject either creates a new object or clears the existing one's
            // configuration. The tag text then becomes the initial value, and the connection id is
            // attached through GenericDataConnection.
            var newDataObject = GetDataObject(oldDataObject, type);

            // Reset configuration keys since a different provider could be configured for the same connection

            newDataObject.Value = text;
            newDataObject.TaggingContext = taggingContext;
            GenericDataConnection.SetConnectionId(newDataObject, connectionId);
            return newDataObject;
        }

        private MemberInfo GetConfigKeys(EssbaseDimension dimension, EssbaseDataConnection connection)
        {
            // The label and path keys are both derived from the custom dimension's unique name and
            // the connection's dimension mappings.
            return new MemberInfo(
                label: EssbaseHelper.GetConfigKeyForLabel(dimension.CustomDimension.UniqueName, connection.DimensionMappings),
                path: EssbaseHelper.GetConfigKeyForPath(dimension.CustomDimension.UniqueName, connection.DimensionMappings));
        }

        private void SetConfigValues(IGenericDataObject dataObject, MemberInfo configKeys, MemberInfo memberValues)
        {
            // Indexer assignment adds a key or overwrites it; if the label and path keys were the
            // same, the path value would win.
            dataObject.Configuration[configKeys.Label] = memberValues.Label;
            dataObject.Configuration[configKeys.Path] = memberValues.Path;
        }

        private MemberInfo GetDimensionDefaultValues(EssbaseDimension dimension)
        {
            // Dimensions that have a DimensionType always get MemberInfo.MappedValues.
            if (!dimension.DimensionType.HasValue)
            {
                // An untyped static dimension uses its default member name for both label and
                // path. Other untyped dimensions use the first member of their custom hierarchy,
                // and fall back to MappedValues when the hierarchy has no members.
                if (dimension.IsStaticDimension)
                {
                    return new MemberInfo(dimension.DefaultMemberName, dimension.DefaultMemberName);
                }

                var firstMember = EssbaseHelper.SelectFirstMemberFromHierarchy(dimension.CustomMembers);
                if (firstMember != null)
                {
                    return new MemberInfo(firstMember.DisplayText, firstMember.Path);
                }
            }

            return MemberInfo.MappedValues;
        }

        private EssbaseCellData GetCellDataInfo(EssbaseDataConnection connection, IGenericDataObject dataObject, IRatDocument document, IMappingFinder mappingFinder)
        {
            // The completed, mapped data object is what the connection reads; the caller's object
            // is passed to the completer rather than sent directly.
            return connection.GetCellData(GetMappedValueDataObject(dataObject, document, connection, mappingFinder));
        }

        public IGenericDataObject GetMappedValueDataObject(IGenericDataObject dataObject, IRatDocument document, EssbaseDataConnection connection)
        {
            // Both overloads only delegate to the data-object completer; this one lets the
            // completer choose its own mapping finder.
            return _dataObjectCompleter.GetMappedValueDataObject(dataObject, document, connection);
        }

        public IGenericDataObject GetMappedValueDataObject(IGenericDataObject dataObject, IRatDocument document, EssbaseDataConnection connection, IMappingFinder mappingFinder)
        {
            return _dataObjectCompleter.GetMappedValueDataObject(dataObject, document, connection, mappingFinder);
        }

        private void SetDataObjectValue(IGenericDataObject dataObject, string potentialValue, bool isDPMDocument)
        {
            // The value is normalised with an empty culture string. For example, a numeric type
            // with an empty result in a non-DPM document is stored as "0", while non-numeric types
            // and DPM documents keep the empty value.
            var dataType = ValidationService.GetTagDataType(dataObject.Type);

            string newValue = DataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, potentialValue);
            if (dataType == DataType.Numeric && string.IsNullOrEmpty(newValue) && !isDPMDocument)
            {
                // Fail safe because monetary values should never be empty
                newValue = "0";
            }

            dataObject.Value = newValue;
        }

        private void AddErrorMessage(EssbaseErrorInfo errorInfo, IRatDocument document, ITagAnchor tagAnchor)
        {
            var errMsg = errorInfo.ErrorMessage;
            // A generic resource message is used when the error carries no text, so the user
            // always gets a non-empty message.
            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = Resources.EssbaseDataAdaptorGenericExceptionOnGetCellDataMessage;
            }

            var messageItem = GetMessageItem(document, tagAnchor, errMsg);
            SendMessage(messageItem);
        }

        /// <summary>
        /// Method to check if the connection is assigned to any of the anchors in the document. If not assigned
        /// then set the status to not assigned
        /// </summary>
        /// <param name="document">rat document</param>
        /// <param name="connection">the data  connection to check for rat document anchors</param>
        /// <returns>the flag indicating whether connection is in use or not</returns>
        bool IDataAdaptor.CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            // The explicit interface member forwards to the accessible CheckConnectionNotInUse
            // with the same arguments.
            return CheckConnectionNotInUse(document, connection);
        }
    }
}
