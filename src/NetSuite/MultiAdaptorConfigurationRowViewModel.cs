/*
 * Presents one data object's NetSuite adaptor settings as a grid row. The row has fixed properties
 * plus dynamic columns held in a dictionary keyed by dimension path keys. The parent table builds
 * the row, assigns DataObject and calls Initialise, which picks the connection from the stored
 * ConnectionId and loads the cell-text options. Initialise also builds, for each dimension, the
 * member tree, the chosen member, its display text, its validity and its display type. Dynamic
 * reads and writes arrive through TryGetMember and TrySetMember and update both the dictionary and
 * DataObject.Configuration. They also mark the row Unvalidated and the parent document dirty, and
 * the validation helpers later rewrite the "IsValid" entries that AreAllDimensionMembersValid
 * checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Common.Collections;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.Interfaces;
using Data;
using Data.Enums;
using CommonServiceLocator;
using Unity;
using NetSuite.DataConnections;
using NetSuite.Helpers;
using static NetSuite.Helpers.Enums;
using NetSuite.Properties;
using Services.Contracts.Data;
using Services.Contracts.Mapping;

namespace NetSuite
{
    /// <summary>
    /// Derives from DynamicObject so that columns whose names are only known at run time can bind
    /// to dictionary entries, while INotifyPropertyChanged carries changes for both fixed and
    /// dynamic names.
    /// </summary>
    public sealed class MultiAdaptorConfigurationRowViewModel : DynamicObject, IDynamicAccess, IProcessableRow, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Throws if Anchor is null.
        /// </summary>
        public string AnchorId => Anchor.Id;

        internal bool IsLoading { get; set; }

        private string _containerName;
        public string ContainerName
        {
            get => _containerName;
            set => SetValue(ref _containerName, value);
        }

        private IGenericDataObject _dataObject;
        public IGenericDataObject DataObject
        {
            get => _dataObject;

            // The previous object's handler is detached before the new one is attached, so only
            // the current object's Value and AdaptorLastReadValue changes reach this row; a null
            // value simply leaves nothing attached.
            set
            {
                if (_dataObject != null)
                {
                    _dataObject.PropertyChanged -= _dataObject_PropertyChanged;
                }

                _dataObject = value;

                if (_dataObject != null)
                {
                    _dataObject.PropertyChanged += _dataObject_PropertyChanged;
                }

                OnPropertyChanged(nameof(DataObject));
            }
        }

        private string _elementName;
        public string ElementName
        {
            get => _elementName;
            set => SetValue(ref _elementName, value);
        }

        private DataType _dataType;
        public DataType DataType
        {
            get => _dataType;
            set => SetValue(ref _dataType, value);
        }

        private string _taxonomyId;
        public string TaxonomyId
        {
            get => _taxonomyId;
            set => SetValue(ref _taxonomyId, value);
        }

        public ITagAnchor Anchor { get; set; }
        public string AnchorIndex { get; set; }
        public string TablePosition { get; set; }
        public string Position
        {
            get
            {
                // Rows without a parent, or rows in a DPM document, show the table position;
                // otherwise the localized position label is followed by AnchorIndex, e.g. the
                // label plus " 3" for AnchorIndex "3".
                if (_parent == null || _parent.Document.IsDPMDocument)
                {
                    return TablePosition;
                }
                return Resources.NetSuiteMultiAdaptorRowViewModelPositonLabel + " " + AnchorIndex;
            }
        }

        public string ConnectionId
        {
            get
            {
                // With no data object the id reads as an empty string rather than failing.
                if (DataObject == null)
                {
                    return string.Empty;
                }
                return DataObject.Configuration["ConnectionId"];
            }
            set
            {
                // The compare runs before the write, so only a real change marks the row
                // Unvalidated and the document dirty; writing the same id again only raises the
                // notification. The setter needs both DataObject and the parent to be set.
                if (DataObject.Configuration["ConnectionId"] != value)
                {
                    //changing that configuration value make the row invalid
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();
                }

                DataObject.Configuration["ConnectionId"] = value;
                OnPropertyChanged(nameof(ConnectionId));
            }
        }

        /// <summary>
        /// Owning table; it supplies the document, the available connections, the cell-text flag
        /// and the dirty-document event.
        /// </summary>
        private readonly MultiAdaptorConfigurationTableViewModel _parent;
        private readonly IDataService _dataService;
        private readonly IMappingService _mappingService;
        /// <summary>
        /// Backing store of the dynamic columns. For each dimension path key it holds the selected
        /// cache item under the key itself, plus companion entries under the key followed by
        /// "Collection", "DisplayText", "IsValid", "DisplayItemType" and, for custom segments,
        /// "DimName". The dimension type is stored under the separate item-type key.
        /// </summary>
        private readonly IDictionary<string, object> _data;

        private ObservableCollection<CellTextInfo> _cellTextItems;
        public ObservableCollection<CellTextInfo> CellTextItems
        {
            get => _cellTextItems;
            set => SetValue(ref _cellTextItems, value);
        }

        public CellTextInfo SelectedCellTextItem
        {
            get
            {
                if (DataObject == null)
                {
                    return null;
                }

                // An empty stored option stands for the default item, so the lookup falls to the
                // entry flagged IsDefault.
                var cellTextItem = DataObject.Configuration["CellTextOption"];
                if (string.IsNullOrEmpty(cellTextItem))
                {
                    return CellTextItems.FirstOrDefault(item => item.IsDefault);
                }

                var foundCelltextInfoItem = CellTextItems.FirstOrDefault(item => item.Name == cellTextItem);
                if (foundCelltextInfoItem != null)
                {
                    return foundCelltextInfoItem;
                }

                //lets not overwrite the cellText if we don't find it in the collection of cellText because it's not for this dimension
                return new CellTextInfo { Name = cellTextItem };
            }

            set
            {
                if (value == null)
                {
                    //we don't want to be able to set the SelectedCeltextItem to null 
                    return;
                }

                if (DataObject.Configuration["CellTextOption"] != value.Name)
                {
                    //Changing CellText value make the row invalid.
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();
                }

                // The default item is stored as an empty string, which the getter maps back to the
                // IsDefault entry; any other item is stored by its name.
                DataObject.Configuration["CellTextOption"] = value.IsDefault ? string.Empty : value.Name;
                OnPropertyChanged(nameof(SelectedCellTextItem));
            }
        }

        private bool _selectedCellTextItemValid;
        public bool SelectedCellTextItemValid
        {
            get => _selectedCellTextItemValid;
            set => SetValue(ref _selectedCellTextItemValid, value);
        }

        /// <summary>
        /// Fetched from the parent on every read, so the list reflects the table's current
        /// connections.
        /// </summary>
        public ObservableCollection<NetSuiteDataConnection> Connections => _parent.GetAllAVailableConnections();

        private NetSuiteDataConnection _selectedConnection;
        public NetSuiteDataConnection SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                // Setting a connection writes its UniqueId into ConnectionId, which may mark the
                // row Unvalidated, and then rebuilds every dimension entry against the new
                // connection. A null connection stores an empty id and leaves the dimension
                // entries untouched, because the rebuild needs a connection.
                _selectedConnection = value;

                ConnectionId = _selectedConnection != null ? _selectedConnection.UniqueId : string.Empty;

                OnPropertyChanged(nameof(SelectedConnection));

                SetUpDataFromDataObjectConfiguration();
            }
        }

        private string _lastReadEnumValue;
        public string LastReadEnumValue
        {
            get => _lastReadEnumValue;
            set => SetValue(ref _lastReadEnumValue, value);
        }

        public string LastReadValue
        {
            get => DataObject.AdaptorLastReadValue;
            set
            {
                if (DataObject != null)
                {
                    DataObject.AdaptorLastReadValue = value;
                }
                // LastReadValueFormatted is raised too, because its text is derived from this
                // value.
                OnPropertyChanged(nameof(LastReadValue));
                OnPropertyChanged(nameof(LastReadValueFormatted));
            }
        }

        /// <summary>
        /// In DPM documents, enumeration and QName values are shown through their enum text
        /// (LastReadEnumValue, FormattedDisplayValue) rather than through the raw value.
        /// </summary>
        private bool IsDpmEnum => _parent.Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName);

        public string LastReadValueFormatted
        {
            get
            {
                // Culture-based formatting is applied only when the last read value is marked
                // valid; otherwise the raw text is returned unchanged.
                if (LastReadValueValid)
                {
                    return IsDpmEnum ? _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue) : _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue);
                }

                return IsDpmEnum ? LastReadEnumValue : LastReadValue;
            }
        }

        public string SourceValue => IsDpmEnum
            ? _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue)
            : _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value);

       
        public DataAdaptorStatus Status
        {
            // Status lives on the data object. Without one it reads as Unvalidated and a set only
            // raises the notification, which is what happens in the constructor before DataObject
            // is assigned.
            get => DataObject?.AdaptorStatus ?? DataAdaptorStatus.Unvalidated;

            set
            {
                if (DataObject != null)
                {
                    DataObject.AdaptorStatus = value;
                }

                OnPropertyChanged(nameof(Status));
            }
        }

        private bool _lastReadValueValid;
        public bool LastReadValueValid
        {
            get => _lastReadValueValid;
            set => SetValue(ref _lastReadValueValid, value);
        }

        /// <summary>
        /// One-shot flag: when it is set, the next null assigned through TrySetMember is replaced
        /// by the mapped or default member instead of being ignored, and the flag is then cleared.
        /// </summary>
        public bool ResetToMappedValue { get; set; }

        /// <summary>
        /// Lets dynamic binding enumerate every dictionary key as a member name.
        /// </summary>
        public override IEnumerable<string> GetDynamicMemberNames() => _data.Keys;

        /// <summary>
        /// These fields hold the raw mapped entity label and the connection defaults from the most
        /// recent Get call for each dimension. IsValidMappedMember and
        /// SetAllDimensionsMembersValidOrInvalid read them, so the matching Get must run first.
        /// </summary>
        private string _mappedEntityValue = string.Empty;
        private string _connectionDefaultDepartmentItem = string.Empty;
        private string _connectionDefaultClassItem = string.Empty;
        private string _connectionDefaultLocationItem = string.Empty;

        #endregion

        #region Constructor

        public MultiAdaptorConfigurationRowViewModel(MultiAdaptorConfigurationTableViewModel parent)
        {
            // Services come from the Unity container exposed by the service locator, so that
            // container must be registered before any row is built.
            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _parent = parent;
            _dataService = container.Resolve<IDataService>();
            _mappingService = container.Resolve<IMappingService>();
            // Only raises a notification here because DataObject is still null.
            Status = DataAdaptorStatus.Unvalidated;

            _data = new Dictionary<string, object>();
        }

        public void Initialise()
        {
            // Order matters: the connection is chosen first because the cell-text list and every
            // dimension entry are built from SelectedConnection. With no data object nothing is
            // set up and the dictionary stays empty.
            if (DataObject != null)
            {
                SetUpConnectionFromDataObjectConfiguration();
                SetUpCellText();
                SetUpDataFromDataObjectConfiguration();
            }
        }

        private void SetUpCellText()
        {
            // When the table does not use cell text the list is left as it was; with no connection
            // the new list stays empty.
            if (_parent.UsesCellText)
            {
                CellTextItems = new ObservableCollection<CellTextInfo>();
                SelectedConnection?.GetCellTexts().ForEach(ct => CellTextItems.Add(ct));
            }
        }

        private void SetUpDataFromDataObjectConfiguration()
        {
            // Account is built first, then one custom segment per unique name the connection
            // reports, then the four fixed dimensions. SetUpValidTopCustomMembers later expects
            // the custom segment entries, including their DimName, to exist.
            if (DataObject != null && SelectedConnection != null)
            {
                NetSuiteDataConnection conn = SelectedConnection;
                SetUpData(NetSuiteDimensionType.Account, string.Empty, conn);
                foreach (KeyValuePair<string, string> dimension in conn.GetCustomDimensionNamesAndUniqueNames())
                {
                    SetUpData(NetSuiteDimensionType.CustomSegment, dimension.Value, conn);
                }

                SetUpData(NetSuiteDimensionType.Entity, string.Empty, conn);
                SetUpData(NetSuiteDimensionType.Classification, string.Empty, conn);
                SetUpData(NetSuiteDimensionType.Department, string.Empty, conn);
                SetUpData(NetSuiteDimensionType.Location, string.Empty, conn);
            }
        }

        public void SetUpConnectionFromDataObjectConfiguration()
        {
            if (DataObject != null)
            {
                // If no available connection has the stored id, SelectedConnection becomes null
                // and ConnectionId is rewritten as an empty string. When an id had been stored,
                // this marks the row Unvalidated and the document dirty.
                string connectionId = DataObject.Configuration["ConnectionId"];
                NetSuiteDataConnection connection = Connections.Where(conn => conn.UniqueId == connectionId).FirstOrDefault();
                SelectedConnection = connection;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds every dictionary entry for one dimension from the stored configuration and the
        /// connection's member tree; running it again overwrites those entries. The three keys come
        /// from NetSuiteHelper and, for custom segments, depend on the unique name and the
        /// connection's custom dimension mappings.
        /// </summary>
        private void SetUpData(NetSuiteDimensionType NetSuiteDimensionType, string customDimensionUniqueName, NetSuiteDataConnection conn)
        {
            string key = NetSuiteHelper.GetPathConfigKey(NetSuiteDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);
            string labelKey = NetSuiteHelper.GetLabelConfigKey(NetSuiteDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);

            string typeKey = NetSuiteHelper.GetConfigKeyForItemType(NetSuiteDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);

            // Empty path and label entries are added, so the configuration holds both keys for
            // this dimension from here on.
            if (!DataObject.Configuration.ContainsKey(key))
            {
                DataObject.Configuration.Add(key, string.Empty);
            }
            if (!DataObject.Configuration.ContainsKey(labelKey))
            {
                DataObject.Configuration.Add(labelKey, string.Empty);
            }
            // The tree is copied into a new collection, which becomes both the bound list and the
            // search space for the stored path.
            var collection = new ObservableCollection<object>(conn.GetTree(NetSuiteDimensionType, customDimensionUniqueName));
            _data[key + "Collection"] = collection;

            // The type entry is what AssignNullValue, GetCustomTypeKeys and
            // SetAllDimensionsMembersValidOrInvalid read to tell the dimensions apart.
            _data[typeKey] = NetSuiteDimensionType;

            bool isValid = true;
            string cachItemPath = DataObject.Configuration.ContainsKey(key) ? DataObject.Configuration[key] : string.Empty;

            INetSuiteCacheItem memberCacheItem = null;
            if (!string.IsNullOrEmpty(cachItemPath))
            {
                // Accounts are searched in the account tree; every other dimension, custom
                // segments included, is searched in the metadata tree using its type and unique
                // name.
                if (NetSuiteDimensionType == NetSuiteDimensionType.Account)
                {
                    memberCacheItem = conn.GetAccountCacheItemFromTree(cachItemPath, collection);
                }
                else
                {
                    memberCacheItem = conn.GetMetaDataCacheItemFromTree(cachItemPath, collection, NetSuiteDimensionType, customDimensionUniqueName);
                }

                if (memberCacheItem == null)
                {
                    // we didn't find the member using the id configuration. We should attempt to see if we can find it using the member label.
                    // If we in fact can find it using the label we  replace the chache item. The next time a document using this metatdata item is opened,
                    // the label will be used to find the member
                    if (!string.IsNullOrEmpty(DataObject.Configuration.ContainsKey(labelKey) ? DataObject.Configuration[labelKey] : string.Empty))
                    {
                        memberCacheItem = NetSuiteHelper.CreateOldNetSuiteMember(DataObject, NetSuiteDimensionType, customDimensionUniqueName,
                            conn.CustomDimensionMappings);
                        // The member rebuilt from the stored label is shown, but it is flagged
                        // invalid because its path no longer matched the tree.
                        isValid = false;
                    }
                    else
                    {
                        // Without a stored label, the first member in the hierarchy is chosen and
                        // its path and display text are written to the configuration; an empty
                        // tree leaves the member null and the configuration unchanged.
                        memberCacheItem = NetSuiteHelper.SelectFirstMemberFromHierarchy(collection);
                        if (memberCacheItem != null)
                        {
                            DataObject.Configuration[key] = memberCacheItem.Path;
                            DataObject.Configuration[labelKey] = memberCacheItem.DisplayText;
                        }
                    }
                }
            }
            else // There is no configuration for this dimension
            {
                // With no stored path, Entity takes the mapped item, and Classification,
                // Department and Location take the connection defaults; Account and custom
                // segments stay null and are therefore invalid.
                switch (NetSuiteDimensionType)
                {
                    case NetSuiteDimensionType.Entity:
                        memberCacheItem = GetMappedEntityItem();
                        break;
                    case NetSuiteDimensionType.Classification:
                        memberCacheItem = GetConnectionDefaultClassItem();
                        break;
                    case NetSuiteDimensionType.Department:
                        memberCacheItem = GetConnectionDefaultDepartmentItem();
                        break;
                    case NetSuiteDimensionType.Location:
                        memberCacheItem = GetConnectionDefaultLocationItem();
                        break;
                }
            }
            // For example, a member found in the tree gives IsValid true, a member rebuilt from
            // its label gives false, and a null member gives empty display text and false. The
            // display type always starts as name plus description.
            _data[key] = memberCacheItem;
            _data[key + "DisplayText"] = memberCacheItem == null ? string.Empty : memberCacheItem.DisplayText;
            _data[key + "IsValid"] = memberCacheItem != null && isValid;
            _data[key + "DisplayItemType"] = MemberSelectorDisplayItemType.ShowNameAndDescription;
            // DimName is stored only for custom segments, so it can only be looked up for those
            // keys.
            if (!string.IsNullOrWhiteSpace(customDimensionUniqueName))
            {
                _data[key + "DimName"] = customDimensionUniqueName;
            }
        }

        private CustomNetSuiteMetadataCacheItem GetConnectionDefaultClassItem()
        {
            // The raw default is kept in a field so IsValidMappedMember can later check it against
            // the connection's members.
            _connectionDefaultClassItem = NetSuiteHelper.GetConnectionDefaultClassItem(SelectedConnection.Configuration);
            return NetSuiteHelper.GetConnectionDefaultFormattedItem(_connectionDefaultClassItem);
        }

        private CustomNetSuiteMetadataCacheItem GetConnectionDefaultDepartmentItem()
        {
            _connectionDefaultDepartmentItem = NetSuiteHelper.GetConnectionDefaultDepartmentItem(SelectedConnection.Configuration);
            return NetSuiteHelper.GetConnectionDefaultFormattedItem(_connectionDefaultDepartmentItem);
        }

        private CustomNetSuiteMetadataCacheItem GetConnectionDefaultLocationItem()
        {
            _connectionDefaultLocationItem = NetSuiteHelper.GetConnectionDefaultLocationItem(SelectedConnection.Configuration);
            return NetSuiteHelper.GetConnectionDefaultFormattedItem(_connectionDefaultLocationItem);
        }

        public CustomNetSuiteMetadataCacheItem GetMappedEntityItem()
        {
            // Requires the mapped item and its MetadataCacheItem to be non-null, since the label
            // is read from it straight away and kept for IsMappedValueIsValid.
            CustomNetSuiteMetadataCacheItem mappedNetSuiteMetadataItem = NetSuiteHelper.GetMappedItem(MappingIdentifierType.EntityIdentifier, _parent.Document, DataObject, _mappingService,
                SelectedConnection);
            _mappedEntityValue = mappedNetSuiteMetadataItem.MetadataCacheItem.Label;
            CustomNetSuiteMetadataCacheItem formattedItem = NetSuiteHelper.GetMappedFormattedItem(mappedNetSuiteMetadataItem);
            // Tagging the item as an Entity mapping lets SetAllDimensionsMembersValidOrInvalid
            // recognize the item and refresh it.
            formattedItem.NetSuiteMappedItemType = NetSuiteMappingDimensionType.Entity;
            return formattedItem;
        }

        #endregion

        public object this[string columnName]
        {
            get
            {
                // Unknown names read as null rather than failing, which TryGetMember relies on for
                // any column.
                if (_data.ContainsKey(columnName))
                {
                    return _data[columnName];
                }
                return null;
            }
            set
            {
                // New keys always notify. For existing keys, != is object reference equality, so a
                // freshly boxed value such as a bool or enum counts as a change even when it is
                // equal. Each notification also covers the name plus "DisplayText", for columns
                // that show text derived from the entry.
                if (!_data.ContainsKey(columnName))
                {
                    _data.Add(columnName, value);
                    OnPropertyChanged(columnName);
                    OnPropertyChanged(columnName + "DisplayText");
                    return;
                }
                if (_data[columnName] != value)
                {
                    _data[columnName] = value;
                    OnPropertyChanged(columnName);
                    OnPropertyChanged(columnName + "DisplayText");
                }
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Note that if you are using C#4.0 & Dynamic Language Runtime (DLR) you could just use the default implementation, 
            // which will use reflection about the dynamic objects properties.
            // If however you want to use a custom dictionary or implement specific behavior for handling the getting of a property value
            // you can do so by overriding the TryGetMember method(from DynamicObject). 
            switch (binder.Name)
            {
                // Fixed properties are listed so that computed values such as Position and
                // SourceValue are read through their getters; any other name falls through to the
                // dictionary.
                case "Position":
                    result = Position;
                    break;
                case "Status":
                    result = Status;
                    break;
                case "ContainerName":
                    result = ContainerName;
                    break;
                case "LastReadValueFormatted":
                    result = LastReadValueFormatted;
                    break;
                case "SourceValue":
                    result = SourceValue;
                    break;
                case "SelectedCellTextItem":
                    result = SelectedCellTextItem;
                    break;
                case "SelectedConnection":
                    result = SelectedConnection;
                    break;
                default:
                    result = this[binder.Name];
                    break;
            }
            //because the PropertyName in the class is public the getter of the property always returns true.
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (binder.Name == nameof(Status))
            {
                // The incoming value is matched by its text against every DataAdaptorStatus name,
                // so both an enum and its string work; a null value or unknown text throws.
                Status = EnumHelper.AsList<DataAdaptorStatus>().First(en => en.ToString() == value.ToString());
                return true;
            }

            if (binder.Name == nameof(ContainerName))
            {
                // A value that is not a string sets ContainerName to null.
                ContainerName = value as string;
                return true;
            }

            // A null value is acted on only when ResetToMappedValue is set. Otherwise the else
            // branch stores nothing and just raises a change, so bound views reread the current
            // value.
            if (value != null || ResetToMappedValue)
            {
                if (value == null)
                {
                    // The returned mapped or default item, or null for accounts and custom
                    // segments, becomes value, so the block below writes its display text and an
                    // empty configuration.
                    value = AssignNullValue(binder);
                }
                else
                {
                    this[binder.Name] = value;
                    // Choosing an account also picks, for every custom segment, the top member
                    // that the account points to.
                    if (binder.Name == nameof(NetSuiteCacheItemConstants.AccountPath))
                    {
                        SetUpValidTopCustomMembers(value);
                    }
                }


                ResetToMappedValue = false;

                // Companion entries are bookkeeping, so only writes to a member key itself
                // invalidate the row and touch the configuration.
                if (!binder.Name.Contains(nameof(NetSuiteCacheItemConstants.Collection)) &&
                    !binder.Name.Contains(nameof(NetSuiteCacheItemConstants.DisplayItemType)) &&
                    !binder.Name.Contains(nameof(NetSuiteCacheItemConstants.DisplayText)) &&
                    !binder.Name.Contains(nameof(NetSuiteCacheItemConstants.IsValid)))
                {
                    Status = DataAdaptorStatus.Unvalidated;
                    //changing the members make the row invalid.
                    _parent.RaiseSetIsDirtyDocumentEvent();
                    string pathKey = binder.Name;
                    // The key is assumed to end in "Path": dropping its last four characters and
                    // adding "Label" turns "XPath" into "XLabel", which matches
                    // UpdateConfiguration's replacement of "Path" with "Label".
                    string labelKey = pathKey.Substring(0, pathKey.Length - 4) + "Label";
                    if (!DataObject.Configuration.ContainsKey(pathKey))
                    {
                        DataObject.Configuration.Add(pathKey, string.Empty);
                    }
                    if (!DataObject.Configuration.ContainsKey(labelKey))
                    {
                        DataObject.Configuration.Add(labelKey, string.Empty);
                    }

                    if (value is INetSuiteCacheItem item)
                    {
                        string displayItemPropertyName = pathKey + "DisplayItemType";
                        var currentDisplayItem = (MemberSelectorDisplayItemType)this[displayItemPropertyName];

                        // When the chosen item uses a different display type, every tree item and
                        // the stored display type are switched to it, so the list and the
                        // selection show the same form.
                        if (item.CustomDisplayItemsType != currentDisplayItem)
                        {
                            string collectionKey = pathKey + "Collection";
                            ((IEnumerable)this[collectionKey]).Cast<INetSuiteCacheItem>().ToList().ForEach(collectionItem => collectionItem.CustomDisplayItemsType = item.CustomDisplayItemsType);
                            this[displayItemPropertyName] = item.CustomDisplayItemsType;
                        }
                        // Mapped or default items store an empty path and label. On the next
                        // SetUpData, the empty path sends the dimension back to the mapped or
                        // default member instead of treating it as a fixed choice.
                        string path = item.IsMappedMemberItem() ? string.Empty : item.Path;
                        string label = item.IsMappedMemberItem() ? string.Empty : item.Label;
                        string dimsionKey = (pathKey).Substring(0, pathKey.Length - 4);
                        DataObject.Configuration[dimsionKey + "Label"] = label;
                        DataObject.Configuration[pathKey] = path;
                        this[pathKey + "DisplayText"] = item.DisplayText;
                    }
                }

                // A change of display type is applied to the selected item, its display text and
                // every item in the dimension's collection; dimensionKey is the path key, i.e. the
                // name without "DisplayItemType".
                if (binder.Name.Contains("DisplayItemType"))
                {
                    MemberSelectorDisplayItemType displayItemType = (MemberSelectorDisplayItemType)this[binder.Name];
                    string dimensionKey = binder.Name.Replace("DisplayItemType", string.Empty);
                    var item = this[dimensionKey] as INetSuiteCacheItem;

                    //set the item and all its children to the correct displayitemType
                    if (item != null)
                    {
                        item.CustomDisplayItemsType = displayItemType;
                    }

                    UpdateDisplayText(dimensionKey, item);

                    UpdateCollectionDisplayType(dimensionKey, displayItemType);
                }
            }
            else
            {
                OnPropertyChanged(binder.Name);
            }

            //because the PropertyName in the class is public the setter of the property always returns true.
            return true;
        }

        private object AssignNullValue(SetMemberBinder binder)
        {
            // The type key is the member name with "Path" replaced by "ItemType", e.g. "XPath"
            // becomes "XItemType"; that key must already hold a dimension type written by
            // SetUpData.
            NetSuiteDimensionType dimensionType = (NetSuiteDimensionType)this[binder.Name.Replace("Path", "ItemType")];

            // Accounts and custom segments have no fallback, so they are cleared: null member,
            // IsValid false, and an empty path and label in the configuration.
            if (dimensionType == NetSuiteDimensionType.Account || dimensionType == NetSuiteDimensionType.CustomSegment)
            {
                UpdateConfiguration(null, binder.Name);

                if (dimensionType == NetSuiteDimensionType.Account)
                {
                    // so to make the row invalid we set all custom dimensions to null
                    SetAllCustomMembersToNull();
                }
            }
            else
            {
                // This holds the mapped entity or the connection-default class, department or
                // location.
                var mappedItem = GetMappedMemberItem(binder.Name, dimensionType);
                // Validity is checked right after GetMappedMemberItem, because that call refreshes
                // the default field that IsValidMappedMember compares against.
                if (mappedItem != null)
                {
                    this[binder.Name] = mappedItem;
                    this[binder.Name + "IsValid"] = IsValidMappedMember(dimensionType);
                    return mappedItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears every custom segment by turning each type key back into its path key, e.g.
        /// "XItemType" becomes "XPath".
        /// </summary>
        private void SetAllCustomMembersToNull()
        {
            IReadOnlyCollection<string> customTypeKeys = GetCustomTypeKeys();

            foreach (string key in customTypeKeys)
            {
                UpdateConfiguration(null, key.Replace("ItemType", "Path"));
            }
        }

        private void SetUpValidTopCustomMembers(object account)
        {
            // Values that are not accounts, such as mapped items, leave the custom segments as
            // they are.
            var accountCacheItem = account as CustomNetSuiteAccountCacheItem;

            if (accountCacheItem == null)
            {
                return;
            }

            IReadOnlyCollection<string> customTypeKeys = GetCustomTypeKeys();

            foreach (string customDimensionKey in customTypeKeys)
            {
                // "XItemType" becomes "XPathDimName", the companion entry where SetUpData stored
                // the segment's unique name.
                var cachItemDimensionName = _data[customDimensionKey.Replace("ItemType", "PathDimName")] as string;
                string configKeyPath = NetSuiteHelper.GetPathConfigKey(NetSuiteDimensionType.CustomSegment, cachItemDimensionName, SelectedConnection.CustomDimensionMappings);
                // If the account names no usable member the lookup yields null, and
                // UpdateConfiguration then clears the segment and marks it invalid.
                INetSuiteCacheItem metadataCacheItem = GetCacheItem(configKeyPath, cachItemDimensionName, GetTopCustomItemId(accountCacheItem, cachItemDimensionName));
                UpdateConfiguration(metadataCacheItem, configKeyPath);
            }
        }

        private IReadOnlyCollection<string> GetCustomTypeKeys()
        {
            // Type keys are "ItemType" keys that are not display-type keys, e.g. "XItemType" but
            // not "XPathDisplayItemType"; of these, only the ones holding CustomSegment are kept.
            return GetKeysThatEndWithItemType().Where(key => (NetSuiteDimensionType)this[key] == NetSuiteDimensionType.CustomSegment).ToReadOnly();
        }

        private IEnumerable<string> GetKeysThatEndWithItemType()
        {
            return _data.Keys.Where(key => key.EndsWith("ItemType") && !key.EndsWith("DisplayItemType"));
        }

        private int GetTopCustomItemId(CustomNetSuiteAccountCacheItem accountCacheItem, string dimensionName)
        {
            // The account maps the segment's id, dimension name and item type to the id of its top
            // member.
            return accountCacheItem.GetTopCustomMemberId(SelectedConnection.GetCustomDimensionID(dimensionName),
                SelectedConnection.GetDimensionName(dimensionName), SelectedConnection.GetCustomDimensionItemType(dimensionName));
        }

        private INetSuiteCacheItem GetCacheItem(string pathKey, string dimensionName, int topCustomId)
        {
            // The top member's id is turned into its first valid path, which is then searched in
            // this segment's collection.
            return SelectedConnection.GetMetaDataCacheItemFromTree(SelectedConnection.GetFirstValidPathForItemByIdForCustomDimensions(topCustomId, dimensionName),
                                                                            ((IEnumerable)this[pathKey + "Collection"]).Cast<object>(),
                                                                            NetSuiteDimensionType.CustomSegment, dimensionName);
        }

        private void UpdateConfiguration(INetSuiteCacheItem item, string pathKey)
        {
            // A null item clears the member, marks it invalid and empties the stored path and
            // label; otherwise the path and label both come from the item.
            this[pathKey] = item;
            this[pathKey + "IsValid"] = item != null;
            DataObject.Configuration[pathKey] = item?.Path ?? string.Empty;
            DataObject.Configuration[pathKey.Replace("Path", "Label")] = item?.Label ?? string.Empty;
        }

        private void UpdateDisplayText(string dimensionKey, INetSuiteCacheItem item)
        {
            // A null item shows empty text.
            this[dimensionKey + "DisplayText"] = item?.DisplayText ?? string.Empty;
        }

        private void UpdateCollectionDisplayType(string dimensionKey, MemberSelectorDisplayItemType displayType)
        {
            string pathKey = dimensionKey + "Collection";
            // Every element is treated as an INetSuiteCacheItem, so the collection must hold only
            // such items.
            foreach (INetSuiteCacheItem item in (IEnumerable)this[pathKey])
            {
                item.CustomDisplayItemsType = displayType;
            }
        }

        private bool IsValidMappedMember(NetSuiteDimensionType dimensionType)
        {
            // Any other dimension type counts as invalid. Each check compares against the value
            // captured by the last Get call for that dimension.
            bool isValid = false;
            switch (dimensionType)
            {
                case NetSuiteDimensionType.Entity:
                    isValid = SelectedConnection.IsMappedValueIsValid(NetSuiteMappingDimensionType.Entity, _mappedEntityValue);
                    break;
                case NetSuiteDimensionType.Classification:
                    isValid = SelectedConnection.CheckMemberExists(NetSuiteDimensionType.Classification, _connectionDefaultClassItem);
                    break;
                case NetSuiteDimensionType.Department:
                    isValid = SelectedConnection.CheckMemberExists(NetSuiteDimensionType.Department, _connectionDefaultDepartmentItem);
                    break;
                case NetSuiteDimensionType.Location:
                    isValid = SelectedConnection.CheckMemberExists(NetSuiteDimensionType.Location, _connectionDefaultLocationItem);
                    break;
            }
            return isValid;
        }

        private CustomNetSuiteMetadataCacheItem GetMappedMemberItem(string configKeyPath, NetSuiteDimensionType dimensionType)
        {
            CustomNetSuiteMetadataCacheItem mappedItem = null;
            // Account and custom segments get null, so AssignNullValue handles them separately.
            switch (dimensionType)
            {
                case NetSuiteDimensionType.Entity:
                    mappedItem = GetMappedEntityItem();
                    break;
                case NetSuiteDimensionType.Classification:
                    mappedItem = GetConnectionDefaultClassItem();
                    break;
                case NetSuiteDimensionType.Department:
                    mappedItem = GetConnectionDefaultDepartmentItem();
                    break;
                case NetSuiteDimensionType.Location:
                    mappedItem = GetConnectionDefaultLocationItem();
                    break;
            }
            return mappedItem;
        }

        internal void RefreshMembersFromTheDataObjectConfiguration()
        {
            // SelectedConnection must be set, because its fingerprint methods are called straight
            // away.
            NetSuiteDataConnection conn = SelectedConnection;

            //if we don't have a finger print then the native table doesn't want us to go any further as the default connection doesn't have a fingerprint
            //we also don't want to get any data that doesn't match the document fingerprint as this could lead to incorrect data being refreshed
            if (!conn.IsCheckFingerPrint() || conn.DoesConfigFingerPrintMatched(conn.FingerPrint))
            {
                // Runs the same setup as SetUpDataFromDataObjectConfiguration, replacing in-memory
                // selections with what the configuration holds.
                SetUpData(NetSuiteDimensionType.Account, string.Empty, conn);
                foreach (KeyValuePair<string, string> dimension in conn.GetCustomDimensionNamesAndUniqueNames())
                {
                    SetUpData(NetSuiteDimensionType.CustomSegment, dimension.Value, conn);
                }

                SetUpData(NetSuiteDimensionType.Entity, string.Empty, conn);
                SetUpData(NetSuiteDimensionType.Department, string.Empty, conn);
                SetUpData(NetSuiteDimensionType.Classification, string.Empty, conn);
                SetUpData(NetSuiteDimensionType.Location, string.Empty, conn);
            }
        }

       

        internal void SetAllOtherDimensionsSelectedDynamicMembersInvalid()
        {
            // Writes go straight to the dictionary, so no change notifications are raised; the
            // ToList snapshot lets the loop change values while iterating.
            _data.Where(item => item.Key.Contains("IsValid")).ToList().ForEach(item => _data[item.Key] = false);
        }

        internal void SetAllDimensionsMembersValidOrInvalid()
        {
            // Iterates over a snapshot of the collection keys because the loop writes back into
            // the dictionary. For a key "XPathCollection", the member key is "XPath", the
            // dimension key is "X" and the type key is "XItemType".
            foreach (string dataMemberKey in _data.Where(item => item.Key.Contains("Collection")).Select(key => key.Key).ToList())
            {
                bool valid = true;
                string cachedMemberKeyPath = dataMemberKey.Substring(0, dataMemberKey.Length - "Collection".Length);
                string dimmsionKey = dataMemberKey.Substring(0, dataMemberKey.Length - "PathCollection".Length);

                var cachedItem = _data[cachedMemberKeyPath] as INetSuiteCacheItem;
                var collection = _data[dataMemberKey] as ObservableCollection<object>;
                string cachedPath = cachedItem == null ? string.Empty : cachedItem.Path;
                NetSuiteDimensionType cachedPathItemType = (NetSuiteDimensionType)this[$"{dimmsionKey}ItemType"];

                // An empty path on Entity, Classification, Department or Location means the row
                // relies on the mapped or default member, so that member is rebuilt and checked
                // against the connection instead of the tree.
                if (String.IsNullOrEmpty(cachedPath) && cachedPathItemType != NetSuiteDimensionType.Account && cachedPathItemType != NetSuiteDimensionType.CustomSegment)
                {
                    if (cachedPathItemType == NetSuiteDimensionType.Classification ||
                        cachedPathItemType == NetSuiteDimensionType.Location ||
                        cachedPathItemType == NetSuiteDimensionType.Department ||
                        cachedItem.IsMappedMemberItem())
                    {
                        bool mappingIsValid = false;
                        valid = false;

                        if (cachedItem.NetSuiteMappedItemType == NetSuiteMappingDimensionType.Entity)
                        {
                            this[cachedMemberKeyPath] = GetMappedEntityItem();
                            mappingIsValid = SelectedConnection.IsMappedValueIsValid(NetSuiteMappingDimensionType.Entity, _mappedEntityValue);
                        }

                        switch (cachedPathItemType)
                        {
                            case NetSuiteDimensionType.Classification:
                                this[cachedMemberKeyPath] = GetConnectionDefaultClassItem();
                                mappingIsValid = SelectedConnection.CheckMemberExists(NetSuiteDimensionType.Classification, _connectionDefaultClassItem);
                                break;
                            case NetSuiteDimensionType.Department:
                                this[cachedMemberKeyPath] = GetConnectionDefaultDepartmentItem();
                                mappingIsValid = SelectedConnection.CheckMemberExists(NetSuiteDimensionType.Department, _connectionDefaultDepartmentItem);
                                break;
                            case NetSuiteDimensionType.Location:
                                this[cachedMemberKeyPath] = GetConnectionDefaultLocationItem();
                                mappingIsValid = SelectedConnection.CheckMemberExists(NetSuiteDimensionType.Location, _connectionDefaultLocationItem);
                                break;
                        }
                        // Validity is written here without a notification, while the display text
                        // goes through the indexer and does notify.
                        _data[$"{cachedMemberKeyPath}IsValid"] = mappingIsValid;
                        this[$"{cachedMemberKeyPath}DisplayText"] = cachedItem == null ? string.Empty : cachedItem.DisplayText;
                    }
                }

                if (valid)
                {
                    // Whenever valid is still true, the stored path is looked up in the tree and
                    // IsValid records whether it was found; an empty path leaves IsValid false.
                    string idKey = string.Empty;
                    // a custom dimension cached item has the dimension name set so we can use it here 
                    if (cachedPathItemType == NetSuiteDimensionType.CustomSegment)
                    {
                        // Custom segments need their unique name from DimName for the tree lookup.
                        idKey = _data[$"{cachedMemberKeyPath}DimName"].ToString();
                    }

                    this[$"{cachedMemberKeyPath}DisplayText"] = cachedItem == null ? string.Empty : cachedItem.DisplayText;
                    INetSuiteCacheItem validatedMember = null;
                    if (!String.IsNullOrEmpty(cachedPath))
                    {
                        if (cachedPathItemType == NetSuiteDimensionType.Account)
                        {
                            validatedMember = SelectedConnection.GetAccountCacheItemFromTree(cachedPath, collection);
                        }
                        else
                        {
                            validatedMember = SelectedConnection.GetMetaDataCacheItemFromTree(cachedPath, collection, cachedPathItemType, idKey);
                        }
                    }

                    _data[$"{cachedMemberKeyPath}IsValid"] = (validatedMember != null);
                }
            }
        }

        internal bool IsDimensionMemberValid(string dynamicMemberName) // e.g. pass in NetSuiteCacheItemConstants.AccountPath
        {
            // A missing entry counts as invalid; the stored value is parsed from its text, so
            // boxed bools work.
            return _data.TryGetValue(dynamicMemberName + "IsValid", out object isValid) && bool.Parse(isValid.ToString());
        }

        internal bool AreAllDimensionMembersValid()
        {
            // An empty dictionary, e.g. before Initialise or after ClearDynamicProperties, reports
            // every member as valid.
            return _data.Where(item => item.Key.Contains("IsValid")).All(item => (bool)item.Value);
        }

        internal void ClearDynamicProperties()
        {
            // Clears without raising notifications.
            _data?.Clear();
        }

        private void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards these changes so the derived SourceValue and LastReadValueFormatted columns
            // refresh.
            if (e.PropertyName == nameof(IGenericDataObject.Value))
            {
                OnPropertyChanged(nameof(SourceValue));
            }
            if (e.PropertyName == nameof(IGenericDataObject.AdaptorLastReadValue))
            {
                OnPropertyChanged(nameof(LastReadValueFormatted));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal bool IsSelectedConnectionValid()
        {
            return SelectedConnection != null;
        }

        internal void SelectedCellTextItemValidOrInvalid(bool usesCellText)
        {
            // Starts invalid and is set true only on a match. A stored name missing from the list
            // comes back from SelectedCellTextItem as a bare placeholder, so the Any check fails
            // and the row stays invalid.
            SelectedCellTextItemValid = false;

            //we don't care to reset the cellText it if doesn't belong to the selected connection if it's not for this table
            if (usesCellText)
            {
                if (SelectedCellTextItem != null && CellTextItems.Any(it => it.Name == SelectedCellTextItem.Name))
                {
                    SelectedCellTextItemValid = true;
                }
            }
            else
            {
                SelectedCellTextItemValid = true;
            }
        }

        private bool SetValue<T>(ref T field, T value, Action callback = null, [CallerMemberName] string propertyName = null)
        {
            // Equal values return false with no notification; the callback runs after the write
            // and before the event.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            callback?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        private void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }
}
