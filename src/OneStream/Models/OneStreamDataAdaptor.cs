using Common.Extensions;
using OneStream.MultiDataAdaptorConfiguration;
using OneStream.Services;
using OneStream.SingleDataAdaptorConfiguration;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using EnsureThat;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using TaxonomyData;
using DocumentSegments.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Enums;

namespace OneStream.Models
{
    /// <summary>
    /// Implements the <see cref="IDataAdaptor" />
    /// </summary>
    /// <seealso cref="IDataAdaptor" />
    [LicensedAdaptorAttribute]
    public sealed class OneStreamDataAdaptor : BaseDataAdaptor, IDataAdaptor, IDataTagProvider
    {
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly IDataConnectionFactory<OneStreamDataConnection> _dataConnectionFactory;
        private readonly IRefreshLinksService _refreshLinksService;
        private readonly Func<SingleDataAdaptorConfigurationViewModel> _dataAdaptorConfigurationViewModelFactory;
        private readonly Func<MultiAdaptorConfigurationViewModel> _multiAdaptorConfigurationViewModelFactory;

        /// <summary>
        /// The data adaptor info
        /// </summary>
        public static DataAdaptorInfo Info { get; } = new DataAdaptorInfo(
            Properties.Resources.DataAdaptorDisplayName,
            OneStreamConnectionProvider.ConnectionType,
            "pack://application:,,,/GalveRia.OneStream;component/Images/OneStream16.png",
            "/GalveRia.Professional;component/src/OneStream/AdaptorResources.xaml",
            typeof(OneStreamDataAdaptor).FullName,
            true,
            true,
            true,
            typeof(OneStreamConnectionProvider).AssemblyQualifiedName,
            "onestream:",
            DataAdaptorOrder.OneStream);

        /// <summary>
        /// Initializes a new instance of the <see cref="OneStreamDataAdaptor"/> class.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="mappingService">The mapping service.</param>
        /// <param name="validationService">The validation service.</param>
        /// <param name="genericDataObjectFactory">The generic data object factory.</param>
        /// <param name="dataConnectionFactory">The data connection factory.</param>
        /// <param name="refreshLinksService">The refresh link service.</param>
        /// <param name="dataAdaptorConfigurationViewModelFactory">The data adaptor configuration view model factory.</param>
        public OneStreamDataAdaptor(
            IDataService dataService,
            IMappingService mappingService,
            IValidationService validationService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService,
            IGenericDataObjectFactory genericDataObjectFactory,
            IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory,
            IRefreshLinksService refreshLinksService,
            Func<SingleDataAdaptorConfigurationViewModel> dataAdaptorConfigurationViewModelFactory,
            Func<MultiAdaptorConfigurationViewModel> multiAdaptorConfigurationViewModelFactory) :
            base(dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(dataConnectionFactory, nameof(dataConnectionFactory)).IsNotNull();
            Ensure.That(dataAdaptorConfigurationViewModelFactory, nameof(dataAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(multiAdaptorConfigurationViewModelFactory, nameof(multiAdaptorConfigurationViewModelFactory)).IsNotNull();

            _genericDataObjectFactory = genericDataObjectFactory;
            _dataConnectionFactory = dataConnectionFactory;
            _refreshLinksService = refreshLinksService;
            _dataAdaptorConfigurationViewModelFactory = dataAdaptorConfigurationViewModelFactory;
			_multiAdaptorConfigurationViewModelFactory = multiAdaptorConfigurationViewModelFactory;
		}

		/// <summary>
		/// Gets the data object.
		/// </summary>
		/// <returns>The new data object.</returns>
		public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string typeName)
        {
            if (dataObject == null)
            {
                // A new object starts as monetary; an existing one keeps its type but loses its
                // configuration.
                dataObject = _genericDataObjectFactory.Create();
                dataObject.Type = "xbrli:monetaryItemType";
            }
            else
            {
                dataObject.Configuration.Clear();
            }

            dataObject.AdaptorType = GetType().FullName;
            // The value is not editable by the user, since it is fetched from the connection.
            dataObject.IsValueEnabled = false;
            dataObject.IsSourceScaleEnabled = true;
            dataObject.IsDestinationScaleEnabled = true;
            dataObject.IsSignificantDecimalsEnabled = true;
            dataObject.IsRoundingAdjustmentEnabled = true;
            dataObject.IsTransformationRuleEnabled = true;
            dataObject.LinkSourceAndDestinationScale = false;
            dataObject.SupportsConfiguration = true;

			// Every dimension is reset to empty, so reusing an object drops its previous
			// coordinates.
			foreach (var dim in OneStreamDimension.All)
			{
				dim.Set(dataObject, string.Empty);
			}

			return dataObject;
		}

		/// <summary>
		/// Get the Current Values for all the locked DataObjects
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="statusItem">The status item to add messages related with this update.</param>
		/// <param name="anchorIdsToRefresh">Allows to consumers to limit wich are the anchors to refresh.  If there is no items in the list or is null all anchors are refreshed.</param>
		/// <returns>
		/// Returns DataObject related.
		/// </returns>
		public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToRefresh)
		{
            return _refreshLinksService.RefreshLinksValues(this, document, statusItem, anchorIdsToRefresh);
		}

        /// <summary>
        /// Gets the required data adaptor information.
        /// </summary>
        public override DataAdaptorInfo GetInfo()
        {
            return Info;
        }

        /// <summary>
        /// Gets the view model for single data edit mode.
        /// </summary>
        /// <returns>A view model that represents the control for single data edit mode</returns>
        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _dataAdaptorConfigurationViewModelFactory();
        }

        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _multiAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Add the default connection to the given DataObject
        /// </summary>
        /// <param name="returnObj">The DataObject to process</param>
        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            var validConnection = TryGetValidConnection(connections);

            if (validConnection != null)
            {
                GenericDataConnection.SetConnectionId(returnObj, validConnection.UniqueId);
            }

            return returnObj;
        }

        /// <summary>
        /// Tries to get the first valid connection from the given opened document connections; null if there is no open connections.
        /// </summary>
        private static OneStreamDataConnection TryGetValidConnection(IEnumerable<IGenericDataConnection> connections)
        {
            // Only opened connections of this adaptor count; returns null when none, and
            // SetDefaultConnection then leaves the object unchanged.
            return connections.OfType<OneStreamDataConnection>().FirstOrDefault(conn => conn.State == ConnectionState.Opened);
        }

        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        #region IDataTagProvider

        /// <summary>
        /// Returns the list of mapping identifier types.
        /// </summary>
        public static IReadOnlyList<MappingIdentifierType> MappingTypes { get; } = OneStreamDimension.MappedDimensions.Select(d => d.Mapping).ToList();

        /// <summary>
        /// Gets all the root nodes for this document (context).
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="refreshData">If data should be refreshed.</param>
        /// <returns>
        /// A tree of nodes.
        /// </returns>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
			var conns = DataService.GetAvailableConnections(document, typeof(OneStreamConnectionProvider).AssemblyQualifiedName).ToReadOnly();

			// There are not any opened connection of this data adaptor
			if (conns.IsEmpty())
			{
				return new List<TaxonomyNodeSlim>();
			}

			var rootNode = new TaxonomyNodeSlim
			{
				DisplayLabel = GetInfo().DisplayName,
                IsUsable = false,
                IsAbstract = false,
                IsExpanded = false,
				Type = Info.DataTagTypePrefix + "MainHeader"
			};

            // Connections are listed by name ignoring case under the current culture.
            foreach (var connGeneric in conns.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase))
            {
                var conn = connGeneric as OneStreamDataConnection;

                // A connection not yet typed for this adaptor is replaced in the document by a
                // typed instance, so later lookups by id find the typed object.
                if (conn == null)
                {
                    document.Connections.Remove(connGeneric);
                    conn = _dataConnectionFactory.FromGenericConnection(connGeneric);
                    document.Connections.Add(conn);
                }


                // Connections that are not Ready are left out of the tree.
                if (conn.Status != DataAdaptorStatus.Pass)
                {
                    continue;
                }

                rootNode.Children.Add(conn.ToTaxonomyNodeSlim(new KeyValuePair<string, string>(string.Empty, string.Empty), null));
            }

            //we cant filter connections with no credentials in GetAvailableConnections because the method BaseDataAdaptor.AddSingleDataConnection shows the alert "no credentials" inside apparently
            //logically if no Connections return from getAvailableConnections, after that a connection with no credentials and deleted from revision will be created
            //if we get all the connections with no filters, and then open the credentials dialog if one does not have credentials, we filter it maintaining correct behaviour
            var connectionsWithCredentials = rootNode.Children;
            // If no connection was Ready, nothing is shown rather than an empty header node.
            if (!connectionsWithCredentials.Any())
            {
                return new List<TaxonomyNodeSlim>();
            }
			
            // Return list
            List<TaxonomyNodeSlim> returnList = new List<TaxonomyNodeSlim>();
            returnList.Add(rootNode);

            return returnList;
        }

        /// <summary>
        /// Returns the actual Icon as resource identifier depending of the type founded in the type string.
        /// </summary>
        /// <param name="path">Type path of the node to retrieve icon</param>
        /// <returns>string with Resource identifier</returns>
        public string GetTypeIcon(string path)
        {
            if (path == Info.DataTagTypePrefix + "MainHeader")
            {
                return "pack://application:,,,/GalveRia.OneStream;component/Images/OneStream16.png";
            }

            if (path.StartsWith(Info.DataTagTypePrefix + "Adaptor>TypeIsConnection"))
            {
                return "pack://application:,,,/GalveRia.DataAdaptors.Common;component/Images/Connected.png";
            }

			// Nodes matching no dimension fall back to the adaptor icon; the first dimension whose
			// name prefixes the path wins.
			return OneStreamDimension.All.FirstOrDefault(d => path.StartsWith(Info.DataTagTypePrefix + d.Name))?.Icon
                ?? "pack://application:,,,/GalveRia.OneStream;component/Images/OneStream16.png";
		}

		/// <summary>
		/// Gets the actual data tag type to be used for tagging.
		/// </summary>
		/// <param name="dataObject">The data object currently tagged, will be null if this is going to be the first tag.</param>
		/// <param name="taxonomyNodeTypeName">The taxonomy node type name being tagged.</param>
		/// <returns>
		/// The actual type to use when tagging.
		/// </returns>
		public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            // A new tag always starts as monetary whatever node type is tagged.
            return dataObject != null
                ? dataObject.Type
                : "xbrli:monetaryItemType";
        }

        /// <summary>
        /// Gets a new instance of <see cref="Data.IGenericDataObject"/> based on the provided input data.
        /// Used to tag selected text, will add all the OneStream dimensions
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="text">The text.</param>
        /// <param name="document">The document.</param>
        /// <param name="taggingContext">The relevant output segment in the document.</param>
        /// <param name="tagAnchor">the anchor holder with the existing data object.</param>
        /// <param name="updateValue">if the value should be updated.</param>
        /// <returns>
        /// A configured instance of <see cref="Data.IGenericDataObject" />.
        /// </returns>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            IGenericDataObject dataObject = tagAnchor?.Data;

            // Throws if the type names no known dimension after the prefix; the first name that
            // prefixes the remainder wins, so dimension order in All matters.
            var currentDimension = OneStreamDimension.All.First(
                dim => type.Substring(Info.DataTagTypePrefix.Length).StartsWith(dim.Name));

            bool HasCurrentAdaptor(IGenericDataObject taggedObject, string x)
                => taggedObject != null && Equals(GenericDataConnection.GetConnectionId(taggedObject), x);

            // Non-Account explicit dimensions get the first root path of their tree, or empty when
            // the connection lacks the dimension; UD dimensions change only when an
            // "EntityDefault" node exists.
            void SetTopDimensions(IGenericDataObject targetObject, OneStreamDataConnection targetConnection)
            {
                foreach (var dim in OneStreamDimension.ExplicitDimensions.Where(
                    pc => pc != OneStreamDimension.Account))
                {
                    dim.Set(targetObject, targetConnection.HasDimension(dim) ? targetConnection.Metadata.GetTree(dim).FirstOrDefault()?.Path ?? string.Empty : string.Empty);
                }

                foreach (var dim in OneStreamDimension.UD.Where(targetConnection.HasDimension))
                {
                    var top = targetConnection.Metadata.GetTree(dim).TryGetByDisplayLabel("EntityDefault");
                    if (top != null)
                    {
                        dim.Set(targetObject, top.Path);
                    }
                }
            }

            // The tag type encodes "prefix + dimension + '#' + member + '#' + connectionId"; the
            // connection id is everything after the last '#'. Example: "Prefix.Account#Sales#abc"
            // gives "abc".
            var iLast = type.LastIndexOf('#');
            var connectionId = type.Substring(iLast + 1);

            // Only an Account tag can start a new data object; tagging any other dimension against
            // a different or missing connection hands back the existing object untouched, which is
            // null on a first tag.
            if (!HasCurrentAdaptor(dataObject, connectionId) && currentDimension != OneStreamDimension.Account)
            {
                return dataObject;
            }

            OneStreamDataConnection connection = null;

            bool diffTags = false;
            if (dataObject != null)
            {
                var oldConnectionId = GenericDataConnection.GetConnectionId(dataObject);

                // A tagged object with no connection id is treated as new, so the Account branch
                // below rebuilds it from scratch.
                if (string.IsNullOrEmpty(oldConnectionId))
                {
                    dataObject = null;
                }
                else if (connectionId != oldConnectionId)
                {
                    //get the actual connection of the tag
                    var actualConn = document.Connections.Items.FirstOrDefault(
                        c => c.UniqueId == connectionId &&
                        c.ConnectionType == GetInfo().AdaptorName);

                    //get the parent connection of the tag
                    var oldConn = document.Connections.Items.FirstOrDefault(
                        c => c.UniqueId == oldConnectionId &&
                        c.ConnectionType == GetInfo().AdaptorName);

                    // When both the old and new connections are known, the old connection is kept
                    // for metadata lookups; if the two connections differ, the object is discarded
                    // and the new connection is used instead.
                    if (oldConn != null
                        && actualConn != null)
                    {
                        connection = oldConn as OneStreamDataConnection;
                        connection = connection ?? _dataConnectionFactory.FromGenericConnection(oldConn);

                        var actualConnection = actualConn as OneStreamDataConnection;
                        actualConnection = actualConnection ?? _dataConnectionFactory.FromGenericConnection(actualConn);

                        if (!Equals(connection, actualConnection))
                        {
                            dataObject = null;
                            connection = actualConnection;
                        }

                        // Set even when the object was kept, so the lookup below does not replace
                        // the connection chosen here.
                        diffTags = true;
                    }
                    else
                    {
                        // If either connection is no longer in the document, the existing object
                        // cannot be reconciled and is rebuilt.
                        dataObject = null;
                    }
                }
            }

            // Falls back to the connection named in the tag type, accepting any supported
            // connection type rather than only this adaptor's name.
            if (!diffTags)
            {
                var conn = document.Connections.Items.FirstOrDefault(c => c.UniqueId == connectionId && OneStreamConnectionProvider.SupportedConnectionTypes.Contains(c.ConnectionType));
                if (conn != null)
                {
                    connection = conn as OneStreamDataConnection;
                    connection = connection ?? _dataConnectionFactory.FromGenericConnection(conn);
                }
            }

            // Result is null for a non-Account dimension with no existing object; every later use
            // goes through dataObject ?? result, so a null return is possible.
            var result = dataObject ?? (currentDimension == OneStreamDimension.Account ? GetDataObject(null, type) : null);

            var iFirst = type.IndexOf('#');
            // The member sits between the first and last '#', so a member name containing '#'
            // stays whole while the connection id never may. Example: "Prefix.Account#Sales#abc"
            // gives "Sales".
            var member = type.Substring(iFirst + 1, iLast - (iFirst + 1));
            if (dataObject == null && currentDimension == OneStreamDimension.Account)
            {
                GenericDataConnection.SetConnectionId(result, connectionId);
                result.Value = text;
                result.TaggingContext = taggingContext;
				// Assumes a connection was found; an Account tag whose connection id is absent
				// from the document would fail here.
				foreach (var dim in OneStreamDimension.All.Where(connection.HasDimension))
				{
					dim.Set(result, string.Empty);
				}

				OneStreamDimension.Account.Set(result, member);
                // Runs after the reset loop so the top-level defaults are not wiped out again by
                // the empty values.
                SetTopDimensions(result, connection);
            }

            if (connection != null)
            {
                // The member is applied only to an existing object and only if it exists in this
                // connection's tree, so a stale or foreign member leaves the dimension unchanged.
                if (dataObject != null && connection.Metadata.GetTree(currentDimension).TryFindMember(member) != null)
                {
                    currentDimension.Set(dataObject, member);
                }

                if (updateValue)
                {
                    // The query uses a clone filled with POV and mapped defaults, so those
                    // defaults are not written back to the tagged object.
                    var mapValueObject = connection.GetCellData(GetMappedValueDataObjects((dataObject ?? result), document, connection));
                    var templateType = ValidationService.GetTagDataType((dataObject ?? result).Type);

					if (mapValueObject == null)
					{
						mapValueObject = string.Empty;
					}


                    var value = DataService.GetFormatCultureBasedValue(string.Empty, (dataObject ?? result).Type, mapValueObject);

                    // An empty decimal shows as "0" except in DPM documents, where it stays empty.
                    if (templateType == DataType.Numeric && string.IsNullOrEmpty(value) && !document.IsDPMDocument)
                    {
                        value = "0";
                    }
                    (dataObject ?? result).Value = value;
                }
            }

            return dataObject ?? result;
        }

        /// <summary>
        /// This is the new method to retrieve the mapped values to query OneStream.
        /// </summary>
        /// <param name="genericDataObject">The data object containing information about the mapped values</param>
        /// <param name="document">the document </param>
        /// <param name="conn">Connection of OneStream that we use to retrieve the data.</param>
        /// <returns>Data Object with the cloned data plus the mapped elements.</returns>
        public IGenericDataObject GetMappedValueDataObjects(IGenericDataObject genericDataObject, IRatDocument document, OneStreamDataConnection conn)
        {
            // Works on a clone so filling defaults never alters the caller's object, including
            // when no connection is given.
            var genericDataObjectClone = _genericDataObjectFactory.Clone(genericDataObject);

            if (conn == null)
            {
                return genericDataObjectClone;
            }

            // POV dimensions left empty on the object take the connection's own POV path; values
            // already set win.
            foreach (var dim in OneStreamDimension.PovDimensions.Where(conn.HasDimension))
            {
                if (string.IsNullOrEmpty(dim.GetPath(genericDataObjectClone)))
                {
                    dim.Set(genericDataObjectClone, dim.GetPath(conn));
                }
            }

            // Mapped dimensions left empty are resolved through the mapping service by display
            // label; an empty mapping or an unknown label leaves the dimension empty.
            foreach (var dim in OneStreamDimension.MappedDimensions.Where(conn.HasDimension))
            {
                if (string.IsNullOrEmpty(dim.GetPath(genericDataObjectClone)))
                {
                    var valueToSearch = MappingService.GetMappedValue(dim.Mapping, genericDataObjectClone, conn, document).AdaptorValue;
                    if (!string.IsNullOrEmpty(valueToSearch))
                    {
                        var node = conn.Metadata.GetTree(dim).TryGetByDisplayLabel(valueToSearch);
                        if (node != null)
                        {
                            dim.Set(genericDataObjectClone, node.Path);
                        }
                    }
                }
            }

            return genericDataObjectClone;
        }

        bool IDataAdaptor.CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            return base.CheckConnectionNotInUse(document, connection);
        }

        #endregion
    }
}
