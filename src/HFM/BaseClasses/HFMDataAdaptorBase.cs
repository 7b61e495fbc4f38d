/*
 * Abstract base for the versioned HFM data adaptors. GetDataObject stamps every data object with
 * one fixed set of capability flags and then lets the subclass add its configuration keys.
 * GetDataTagRootNode builds the tagging tree from the document's connections. On the way it swaps
 * plain generic connections for typed ones made by the subclass's ConnectionFactory. GetTypeIcon
 * maps the node type names built from AdaptorPrefix to images, and GetDimensionText supplies
 * localized dimension labels. Subclasses provide the prefix, the connection types, the
 * configuration keys and the version-specific tagging, mapping and refresh logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using global::Data.Enums;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DocumentSegments.Contracts;
using HFM.Constants;
using HFM.DataConnections;
using static HFM.Helpers.Enums;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;
using Services.Contracts.Data;
using TaxonomyData;
using HFM.Properties;
using Services.Contracts.Tagging;

namespace HFM.BaseClasses
{
    /// <summary>
    /// Base adaptor for the consolidation versions: builds data objects, the tagging tree and icons
    /// shared by every version.
    /// </summary>
    public abstract class HFMDataAdaptorBase : BaseDataAdaptor, IDataAdaptor, IDataTagProvider
    {
        /// <summary>
        /// Set once in the constructor and used only when GetDataObject receives no existing object
        /// to reset.
        /// </summary>
        protected readonly global::Data.Interfaces.IGenericDataObjectFactory GenericDataObjectFactory;

        /// <summary>
        /// The document values an HFM point of view is mapped from: entity, year, period and value.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<global::Data.MappingIdentifierType> MappingTypes { get; } = new[]
        {
            global::Data.MappingIdentifierType.EntityIdentifier,
            global::Data.MappingIdentifierType.PeriodYear,
            global::Data.MappingIdentifierType.PeriodMonth,
            global::Data.MappingIdentifierType.UnitValue
        };
        /// <summary>
        /// Tree node type names are built from this prefix, for example prefix plus ":MainHeader",
        /// and GetTypeIcon matches against the same prefix. A subclass's node types and icon
        /// lookups therefore stay consistent only while both use this value.
        /// </summary>
        protected abstract string AdaptorPrefix { get; }
        public abstract DataAdaptorOrder DisplayOrder { get; }
        protected abstract string AdaptorResources { get; }

        /// <summary>
        /// Passes every service except the object factory to the base adaptor; the factory is kept
        /// here for GetDataObject.
        /// </summary>
        protected HFMDataAdaptorBase(
            global::Data.Interfaces.IGenericDataObjectFactory genericDataObjectFactory, IDataService dataService,
            IMappingService mappingService, IValidationService validationService, IRaSegmentHierarchyService segmentHierarchyService,
            global::Data.Interfaces.IRatDocumentsRepository ratDocumentsRepository, IAnchorPositionService anchorPositionService
            )
            : base(dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            GenericDataObjectFactory = genericDataObjectFactory;
        }

        #region IDataAdaptor

        /// <summary>
        /// An existing object is reset and keeps its Type; a new one gets the default monetary
        /// type. Configuration is cleared first so keys from another adaptor do not linger.
        /// </summary>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            // A non-null object is reset in place and the same instance is returned, so callers
            // holding a reference see the changes.
            if (dataObject != null)
            {
                dataObject.AdaptorType = GetType().FullName;
                dataObject.IsValueEnabled = false;
                dataObject.IsSourceScaleEnabled = true;
                dataObject.IsDestinationScaleEnabled = true;
                dataObject.IsSignificantDecimalsEnabled = true;
                dataObject.IsRoundingAdjustmentEnabled = true;
                dataObject.IsTransformationRuleEnabled = true;
                dataObject.LinkSourceAndDestinationScale = false;
                dataObject.SupportsConfiguration = true;

                // Clearing first means the object ends up with only the keys the subclass adds.
                // Values stored earlier, such as a ConnectionId written by SetDefaultConnection,
                // are dropped.
                dataObject.Configuration.Clear();
                AddConfigurationKeys(dataObject);

                return dataObject;
            }

            // This branch sets the same flags as the reset branch above, so a change to one flag
            // must be made in both blocks to keep new and reset objects alike.
            var returnValue = GenericDataObjectFactory.Create();

            returnValue.AdaptorType = GetType().FullName;
            returnValue.IsValueEnabled = false;
            returnValue.IsSourceScaleEnabled = true;
            returnValue.IsDestinationScaleEnabled = true;
            returnValue.IsSignificantDecimalsEnabled = true;
            returnValue.IsRoundingAdjustmentEnabled = true;
            returnValue.IsTransformationRuleEnabled = true;
            returnValue.LinkSourceAndDestinationScale = false;
            returnValue.SupportsConfiguration = true;
            returnValue.Type = GetDefaultActualTypeName();

            AddConfigurationKeys(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Called on both paths of GetDataObject after the flags are set, with either the reset
        /// object or the new one.
        /// </summary>
        protected abstract void AddConfigurationKeys(IGenericDataObject returnValue);

        /// <summary>
        /// Returns information about the data adaptor's functionality
        /// </summary>
        /// <returns>A DataAdaptorInfo structure</returns>
        public override DataAdaptorInfo GetInfo()
        {
            // GetType().FullName here matches the AdaptorType that GetDataObject stamps on data
            // objects. The prefix is passed with a colon appended, so a prefix P becomes "P:". The
            // display name returned here also labels the root node in GetDataTagRootNode.
            return new DataAdaptorInfo(
                ConnectionTypeDisplayName,
                ConnectionTypeName,
                "pack://application:,,,/GalveRia.HFM;component/Images/Hfm.png",
                AdaptorResources,
                GetType().FullName,
                true,
                true,
                true,
                ConnectionProviderType.AssemblyQualifiedName,
                AdaptorPrefix + ":",
                DisplayOrder);
        }     

        /// <summary>
        /// Turns a plain generic connection into the version's typed HFM connection;
        /// GetDataTagRootNode relies on it when the document holds untyped connections.
        /// </summary>
        protected abstract HFMConnectionBase ConnectionFactory(IGenericDataConnection genericConnection);

        /// <summary>
        /// Gets the type Name of the connection associated with this data object
        /// </summary>
        public abstract string ConnectionTypeName { get; }
        /// <summary>
        /// Gets the display Name of the connection associated with this data object
        /// </summary>
        public abstract string ConnectionTypeDisplayName { get; }
        /// <summary>
        /// Its assembly-qualified name is used both in GetInfo and as the key for asking
        /// DataService which connections are available.
        /// </summary>
        public abstract Type ConnectionProviderType { get; }

        public abstract IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj,
            IEnumerable<IGenericDataConnection> connections);

        public abstract IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document,
            ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn);

        public abstract ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel();

        public abstract IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel();

        /// <summary>
        /// Helper for the subclasses' SetDefaultConnection: it picks the first connection of type
        /// T, in the given order, whose application is open.
        /// </summary>
        protected IGenericDataObject SetDefaultConnection<T>(IGenericDataObject returnObj,
            IEnumerable<IGenericDataConnection> connections)
            where T : HFMConnectionBase
        {
            // DefaultIfEmpty(null) plus First() yields null instead of throwing when no open
            // connection exists, leaving ConnectionId unset.
            var connection =
                connections.OfType<T>()
                    .Where(conn => conn != null && conn.ConnectionState == HFMConnectionState.ApplicationOpen)
                    .DefaultIfEmpty(null)
                    .First();

            // With no open connection, returnObj comes back unchanged. When one is found, its
            // UniqueId overwrites any earlier ConnectionId.
            if (connection != null)
            {
                returnObj.Configuration["ConnectionId"] = connection.UniqueId;
            }

            return returnObj;
        }

        /// <summary>
        /// Both single-edit hooks return false for every node type.
        /// </summary>
        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return false;
        }        

        /// <summary>
        /// Returns an empty list when no connections exist; otherwise one header node whose
        /// children are only the connections whose application is open.
        /// </summary>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            // Stays empty unless at least one connection is available, so callers get either no
            // nodes or exactly one header.
            var result = new List<TaxonomyNodeSlim>();

            // Its Type, the prefix plus ":MainHeader", is the exact string GetTypeIcon compares to
            // pick the HFM icon.
            var mainNode = new TaxonomyNodeSlim
            {
                DisplayLabel = GetInfo().DisplayName,
                IsUsable = false,
                IsAbstract = false,
                IsExpanded = false,
                Type = $"{AdaptorPrefix}:MainHeader"
            };

            // ToList takes a snapshot, so the loop below can remove and add document connections
            // without enumerating a sequence that is changing.
            var connections = DataService.GetAvailableConnections(document, ConnectionProviderType.AssemblyQualifiedName).ToList();
            
            if (!connections.Any())
            {
                return result;
            }

            foreach (var conn in connections)
            {
                HFMConnectionBase connection;
                if (conn is HFMConnectionBase hfmConnection)
                {
                    connection = hfmConnection;
                }
                else
                {
                    // Plain generic connections are swapped in the document for typed ones, so
                    // later calls see the typed connection. This changes the document while
                    // building the tree.
                    document.Connections.Remove(conn);
                    connection = ConnectionFactory(conn);
                    document.Connections.Add(connection);
                }

                // Connections that are not open are still swapped into the document but get no
                // child node. If none are open, the header is returned with no children.
                if (connection.ConnectionState == HFMConnectionState.ApplicationOpen)
                {
                    // The explicit cast throws InvalidCastException if a connection type does not
                    // implement IConvertToTaxonomyNodeSlim; an empty key/value pair is passed in.
                    mainNode.Children.Add(((global::Data.Interfaces.IConvertToTaxonomyNodeSlim)connection).ToTaxonomyNodeSlim(new KeyValuePair<string, string>(string.Empty, string.Empty)));
                }
            }

            result.Add(mainNode);

            return result;
        }

        /// <summary>
        /// Order matters: the exact header and connection checks come before the prefix checks, and
        /// "CellTextField:Value#" must be tested before the wider "CellTextField" prefix. Unmatched
        /// names get the custom icon.
        /// </summary>
        public string GetTypeIcon(string typeName)
        {
            // Every branch below assigns a path, so the empty start value is never returned.
            var icon = string.Empty;

            // The header check uses exact, case-sensitive equality and the next two use
            // case-sensitive Contains, while the later prefix checks ignore case.
            if (typeName == $"{AdaptorPrefix}:MainHeader")
            {
                icon = "pack://application:,,,/GalveRia.HFM;component/Images/Hfm.png";
            }
            else if (typeName.Contains($"{AdaptorPrefix}:Adaptor>TypeIsConnection"))
            {
                icon = "pack://application:,,,/GalveRia.HFM;component/Images/Connected.png";
            }
            else if (typeName.Contains($"{AdaptorPrefix}:AccountHeader"))
            {
                icon = "pack://application:,,,/GalveRia.HFM;component/Images/HfmAccount.png";
            }
            else if (typeName.StartsWith($"{AdaptorPrefix}:CellTextField:Value#", StringComparison.InvariantCultureIgnoreCase) ||
                     typeName.StartsWith($"{AdaptorPrefix}:CellTextHeader", StringComparison.InvariantCultureIgnoreCase))
            {
                // Value entries and cell-text headers share one image, which differs from the one
                // used for other cell-text fields.
                icon = "pack://application:,,,/GalveRia.HFM;component/Images/CellTextValue.png";
            }
            else if (typeName.StartsWith($"{AdaptorPrefix}:CellTextField", StringComparison.InvariantCultureIgnoreCase))
            {
                // Reached only when the "Value#" test above failed, so this catches the remaining
                // cell-text field names.
                icon = "pack://application:,,,/GalveRia.HFM;component/Images/CellTextFields.png";
            }
            else
            {
                // Records whether any known type name matched, so the custom image is used only as
                // a fallback.
                var iconFound = false;

                // Header names for known dimension types map to an image named after the type,
                // e.g. "Account" gives HfmAccount.png.
                foreach (var item in HFMConstantsBase<CommonHFMConstants>.Instance.TypeNames)
                {
                    // The first match in TypeNames order wins. A name such as prefix plus
                    // "AccountHeader" never reaches this loop, because the earlier Contains check
                    // already caught it.
                    if (typeName.StartsWith($"{AdaptorPrefix}:{item}Header", StringComparison.InvariantCultureIgnoreCase))
                    {
                        icon = $"pack://application:,,,/GalveRia.HFM;component/Images/Hfm{item}.png";
                        iconFound = true;
                        break;
                    }
                }

                if (!iconFound)
                {
                    // Any type name not matched above, including unknown dimensions, gets the
                    // custom dimension image.
                    icon = "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png";
                }
            }

            return icon;
        }

        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            // taxonomyNodeTypeName is ignored. A null object gives the default monetary type, and
            // otherwise the object's own Type is returned.
            return dataObject != null ? dataObject.Type : GetDefaultActualTypeName();
        }

        /// <summary>
        /// The same value GetDataObject gives new objects, so new objects and null lookups agree.
        /// </summary>
        private string GetDefaultActualTypeName()
        {
            return "xbrli:monetaryItemType";
        }

        public abstract IGenericDataObject GetMappedValueDataObjects(IGenericDataObject genericDataObject,
            IRatDocument document, HFMConnectionBase hfmConnectionBase);
        
        public abstract IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document,
            TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue);

        /// <summary>
        /// Unknown dimension names produce an empty string, not an exception.
        /// </summary>
        protected string GetDimensionText(string dimensionName)
        {
            var result = string.Empty;
            // Matching is exact and case-sensitive, so "account" or "ICP" fall through and return
            // an empty string.
            switch (dimensionName)
            {
                case "Account":
                    result = Resources.HFMDataAdaptorAccountText;
                    break;

                case "Custom1":
                    result = Resources.HFMDataAdaptorCustom1Text;
                    break;

                case "Custom2":
                    result = Resources.HFMDataAdaptorCustom2Text;
                    break;

                case "Custom3":
                    result = Resources.HFMDataAdaptorCustom3Text;
                    break;

                case "Custom4":
                    result = Resources.HFMDataAdaptorCustom4Text;
                    break;

                case "Entity":
                    result = Resources.HFMDataAdaptorEntityText;
                    break;

                case "Year":
                    result = Resources.HFMDataAdaptorYearText;
                    break;

                case "Period":
                    result = Resources.HFMDataAdaptorPeriodText;
                    break;

                case "Value":
                    result = Resources.HFMDataAdaptorValueText;
                    break;

                case "Scenario":
                    result = Resources.HFMDataAdaptorScenarioText;
                    break;

                case "View":
                    result = Resources.HFMDataAdaptorViewText;
                    break;

                case "Icp":
                    result = Resources.HFMDataAdaptorICPText;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Explicit interface form forwards to the base check so the interface call reaches the
        /// base behaviour.
        /// </summary>
        bool IDataAdaptor.CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            return base.CheckConnectionNotInUse(document, connection);
        }

        #endregion
    }
}
