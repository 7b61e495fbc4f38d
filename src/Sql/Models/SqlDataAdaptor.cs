/*
 * Connects SQL data sources to tagged document values through the shared adaptor base class. A
 * static Info record describes the adaptor, and GetDataObject stamps the generic data objects that
 * tags carry with the adaptor's feature flags. For DPM documents, GetDataTagRootNode lists
 * connections in Pass status as root nodes, converting any untyped connections in the document
 * along the way. GetDataTagDataObject finds a connection from the tag type and can read the
 * anchor's cell value from it. During refresh, the refresh-links service receives this adaptor and
 * uses the read-value and action-item methods to compare fresh values with stored ones.
 */
using Common.Enums;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DocumentSegments.Contracts;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Sql.Services;
using Sql.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.Extensions;
using DataAdaptors.Common.BaseClasses;
using SuccincT.Extensions;
using DataAdaptors.Common.GenericDataConnection;
using TaxonomyData;

namespace Sql.Models
{
    [LicensedAdaptor]
    public sealed class SqlDataAdaptor : BaseDataAdaptor, IDataAdaptor, IDataTagProvider
    {
        #region Fields

        /// <summary>
        /// Produces a blank data object whenever GetDataObject is given null, which includes every
        /// read-value object built during refresh.
        /// </summary>
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        /// <summary>
        /// Turns a generic connection into a SqlDataConnection, both when listing root nodes and
        /// when resolving a tag's connection.
        /// </summary>
        private readonly ISqlDataConnectionFactory _sqlDataConnectionFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// Receives this adaptor instance in RefreshLinksValues and does the actual refresh work.
        /// </summary>
        private readonly ISqlRefreshLinksService _sqlRefreshLinksService;
        /// <summary>
        /// Invoked on every GetSingleConfigurationViewModel call, so each call yields whatever
        /// instance the delegate returns.
        /// </summary>
        private readonly Func<SqlDataAdaptorConfigurationViewModel> _sqlDataAdaptorConfigurationViewModelFactory;

        #endregion Fields

        #region Constructors

        public SqlDataAdaptor(
            IDataService dataService,
            IMappingService mappingService,
            IValidationService validationService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService,
            IGenericDataObjectFactory genericDataObjectFactory,
            ISqlDataConnectionFactory sqlDataConnectionFactory,
            ITagAnchorNamingService tagAnchorNamingService,
            ISqlRefreshLinksService sqlRefreshLinksService,
            Func<SqlDataAdaptorConfigurationViewModel> sqlDataAdaptorConfigurationViewModelFactory)
            : base(dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository,
                  anchorPositionService)  
        {
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(sqlDataConnectionFactory, nameof(sqlDataConnectionFactory)).IsNotNull();
            Ensure.That(sqlDataAdaptorConfigurationViewModelFactory, nameof(sqlDataAdaptorConfigurationViewModelFactory)).IsNotNull();

            _genericDataObjectFactory = genericDataObjectFactory;
            _sqlDataConnectionFactory = sqlDataConnectionFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            _sqlRefreshLinksService = sqlRefreshLinksService;
            _sqlDataAdaptorConfigurationViewModelFactory = sqlDataAdaptorConfigurationViewModelFactory;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Hides the base Info with the SQL description returned by GetInfo. Its AdaptorName
        /// filters document connections in TryGetGenericConnection. Tag types carry the "sql:"
        /// prefix, and GetDataTagDataObject takes the text after the last colon as the connection
        /// id.
        /// </summary>
        public static new DataAdaptorInfo Info = new DataAdaptorInfo(
                displayName: Properties.Resources.SqlDataAdaptorDisplayLabel,
                adaptorName: SqlConnectionProvider.ConnectionType,
                icon: "pack://application:,,,/GalveRia.Sql;component/Images/Sql16.png",
                userInterfaceDictionaryUri: "/GalveRia.Professional;component/src/Sql/AdaptorResources.xaml",
                typeName: typeof(SqlDataAdaptor).FullName,
                supportsMultiConfiguration: false,
                supportsRefreshLinks: true,
                supportsIndividualConfiguration: true,
                connectionProviderType: typeof(SqlConnectionProvider).AssemblyQualifiedName,
                dataTagTypePrefix: "sql:",
                displayOrder: DataAdaptorOrder.Sql);

        #endregion Properties

        #region Methods

        #region IDataTagProvider Members

        /// <summary>
        /// Reuses a passed object but clears its Configuration first, so a stale ConnectionId
        /// cannot survive. A null input gets a fresh object from the factory.
        /// </summary>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string typeName)
        {
            if (dataObject == null)
            {
                dataObject = _genericDataObjectFactory.Create();
            }
            else
            {
                dataObject.Configuration.Clear();
            }
            dataObject.AdaptorType = GetType().FullName;
            // Direct value entry is switched off, while scale, significant decimals, rounding and
            // transformation options are switched on with source and destination scales set
            // independently.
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

        #endregion IDataTagProvider Members

        #region IDataAdaptor Members

        /// <summary>
        /// Delegates entirely to the refresh-links service, passing this adaptor so the service can
        /// call back into it.
        /// </summary>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToRefresh)
        {
            return _sqlRefreshLinksService.RefreshLinksValues(this, document, statusItem, anchorIdsToRefresh);
        }

        public override DataAdaptorInfo GetInfo()
        {
            return Info;
        }

        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _sqlDataAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Matches supportsMultiConfiguration being false in Info, so only the single configuration
        /// view model is offered.
        /// </summary>
        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Writes ConnectionId only when an opened SQL connection exists; otherwise returnObj comes
        /// back unchanged.
        /// </summary>
        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            var conn = TryGetValidConnection(connections);

            if (conn != null)
            {
                returnObj.Configuration["ConnectionId"] = conn.UniqueId;
            }

            return returnObj;
        }

        private static SqlDataConnection TryGetValidConnection(IEnumerable<IGenericDataConnection> connections)
        {
            // Skips connections that are not SqlDataConnection and returns null when none is in
            // the Opened state.
            return connections.OfType<SqlDataConnection>().FirstOrDefault(conn => conn.State == ConnectionState.Opened);
        }

        /// <summary>
        /// Returns false for every node type, and so does UpdateAfterSingleEdit below.
        /// </summary>
        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        #region IDataTagProvider Members

        /// <summary>
        /// Returns an empty list for non-DPM documents and for documents without SQL connections.
        /// Otherwise it yields one node per connection whose Status is Pass.
        /// </summary>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            if (!document.IsDPMDocument)
            {
                return new List<TaxonomyNodeSlim>();
            }
            // ToReadOnly takes a snapshot, so the loop below can change document.Connections
            // without iterating the live collection.
            var genericDataConnections = DataService.GetAvailableConnections(document, typeof(SqlConnectionProvider).AssemblyQualifiedName).ToReadOnly();
            if (!genericDataConnections.Any())
            {
                return new List<TaxonomyNodeSlim>();
            }

            var connections = new List<TaxonomyNodeSlim>();
            foreach (var con in genericDataConnections)
            {
                var connection = con as SqlDataConnection;
                if (connection == null)
                {
                    // The untyped entry is removed before its converted SqlDataConnection is
                    // added, so the document does not hold both versions and later lookups return
                    // the typed one.
                    document.Connections.Remove(con);
                    connection = _sqlDataConnectionFactory.FromGenericConnection(con);
                    document.Connections.Add(connection);
                }
                if (connection.Status == DataAdaptorStatus.Pass)
                {
                    // Passes an empty key/value pair to the node conversion.
                    connections.Add(connection.ToTaxonomyNodeSlim(new KeyValuePair<string, string>(string.Empty, string.Empty)));
                }
            }

            return connections;
        }

        #endregion IDataTagProvider Members

        #endregion IDataAdaptor Members

        #region Private Methods

        /// <summary>
        /// Returns the same icon as Info whatever typeName is.
        /// </summary>
        public string GetTypeIcon(string typeName)
        {
            return "pack://application:,,,/GalveRia.Sql;component/Images/Sql16.png";
        }

        /// <summary>
        /// Falls back to the monetary item type when no data object exists yet.
        /// </summary>
        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            if (dataObject == null)
                return "xbrli:monetaryItemType";
            return dataObject.Type;
        }

        /// <summary>
        /// Starts from the anchor's existing data when there is one. The connection id is the last
        /// colon-separated part of type, so "sql:abc" gives "abc". The value is read only when
        /// updateValue is true.
        /// </summary>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext,
            ITagAnchor tagAnchor,bool updateValue)
        {
            var returnGenericDataObject = GetDataObject(tagAnchor?.Data, type);
            returnGenericDataObject.TaggingContext = taggingContext;
            returnGenericDataObject.Configuration["ConnectionId"] = type.Split(':').Last();

            var sqlDataConnection = TryGetTypedConnection(document, returnGenericDataObject.Configuration["ConnectionId"]);
            // With updateValue true, tagAnchor must be non-null because its Id is read. Only the
            // first result of the cell read is used, and Match sets potentialValue only when a
            // value is present.
            if (updateValue && sqlDataConnection.GetCellsData(new[] { tagAnchor.Id }).First().Match(out var potentialValue))
            {
                SetDataObjectValue(returnGenericDataObject, potentialValue, document.IsDPMDocument);
            }

            return returnGenericDataObject;
        }

        /// <summary>
        /// Records the read value and a Pass status on the anchor's data whether or not the value
        /// changed. An UpdateValue action is returned only when the string values differ; otherwise
        /// the result is null.
        /// </summary>
        public RefreshLinksActionItem TryCreateRefreshLinksItem(ITagAnchor item, IGenericDataObject readValueString,
            IRatDocument document)
        {
            item.Data.AdaptorLastReadValue = readValueString.Value;
            item.Data.AdaptorStatus = DataAdaptorStatus.Pass;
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

            return null;
        }
        /// <summary>
        /// Takes the element name and taxonomy id from the anchor's first tag. An anchor with no
        /// tags passes empty strings to validation.
        /// </summary>
        public IGenericDataObject TryGetReadValueDataObject(string readValue, ITagAnchor item, IRatDocument document)
        {
            var tagId = item.Tags.FirstOrDefault();
            var elementName = string.Empty;
            var taxonomyId = string.Empty;

            if (tagId != null)
            {
                var xbrlTag = document.XbrlTags.Find(tagId);
                elementName = xbrlTag.ElementName;
                taxonomyId = xbrlTag.TaxonomyId;
            }
            return TryGetReadValueDataObject(item.Data.Type, readValue, item.Data, elementName, taxonomyId, document.IsDPMDocument);
        }

        private void SetDataObjectValue(IGenericDataObject dataObject, string potentialValue, bool isDpmDocument)
        {
            // Data type is resolved without a taxonomy id here, unlike in
            // TryGetReadValueDataObject.
            DataType dataType = ValidationService.GetTagDataType(dataObject.Type);

            // Formats with an empty culture, so the stored value is culture-independent.
            string formattedValue = DataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, potentialValue);

            // null means a problem reading the value. Use "0" instead for numeric types, for non-dpm document
            if (dataType == DataType.Numeric && string.IsNullOrEmpty(formattedValue) && !isDpmDocument)
            {
                // For example, a numeric tag in a non-DPM document whose read yields an empty
                // string stores "0", whereas a DPM document keeps the empty value.
                formattedValue = "0";
            }

            dataObject.Value = formattedValue;
        }

        private SqlDataConnection TryGetTypedConnection(IRatDocument document, string connectionId)
        {
            // The generic connection may be null when no id and type match, and it is handed to
            // the factory as-is.
            var genericConnection = TryGetGenericConnection(document, connectionId);
            return _sqlDataConnectionFactory.FromGenericConnection(genericConnection);
        }

        private IGenericDataConnection TryGetGenericConnection(IRatDocument document, string connectionId)
        {
            // Both the id and the connection type must match, so a connection with the same id
            // under another adaptor is ignored.
            return document.Connections.Items.FirstOrDefault(c => c.UniqueId == connectionId && c.ConnectionType == GetInfo().AdaptorName);
        }

        private IGenericDataObject TryGetReadValueDataObject(string typeName, string value, IGenericDataObject fromDataObj, string elementName, string taxonomyId, bool isDpmDocument)
        {
            // QName and Enumeration types are first mapped to their technical value before
            // validation.
            var dataType = ValidationService.GetTagDataType(fromDataObj.Type, taxonomyId);
            var newValue = dataType == DataType.QName || dataType == DataType.Enumeration
                                ? ValidationService.GetQnameTechnicalValueIfPresent(typeName, elementName, taxonomyId,
                                                                                    isDpmDocument, value)
                                : value;

            // A value that fails validation yields null, and no data object is built for it.
            if (!(ValidationService.ValidateValue(string.Empty, newValue, fromDataObj.Type, elementName, taxonomyId, isDpmDocument).IsValid))
            {
                return null;
            }

            var returnObj = GetDataObject(null, string.Empty);

            // Value is assigned after the copy, so the object ends with the newly read value
            // rather than the old one.
            returnObj.CopyDataFrom(fromDataObj);

            returnObj.Value = DataService.GetFormatCultureBasedValue(string.Empty, fromDataObj.Type, newValue);

            // Both formatted values are computed from returnObj after its Value is set. The XBRL
            // variant passes true and the element name, and the display variant does not.
            returnObj.FormattedDisplayValue = ValidationService.GetFormattedValue(returnObj, taxonomyId, isDpmDocument);
            returnObj.FormattedXbrlValue = ValidationService.GetFormattedValue(returnObj, taxonomyId, true, elementName, isDpmDocument);

            return returnObj;
        }

        #endregion Private Methods

        #endregion Methods
    }
}
