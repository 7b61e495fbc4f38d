/*
 * Backs one row of a multi-adaptor configuration table. It wraps a generic data object whose
 * Configuration string map persists the row's connection, its cell-text option and, for each
 * dimension, a member path and label. Each dimension member is exposed to data binding as a
 * dynamic property backed by a private dictionary. Initialise picks the connection named in the
 * configuration, loads that connection's cell texts and then runs SetUpData for every dimension,
 * storing the member tree, selected member, display text, validity and display mode. Edits arrive
 * through TrySetMember, which writes back to the configuration, sets the adaptor status to Fail
 * and asks the parent table to flag the document dirty; the parent later calls the validation
 * methods to recompute the IsValid entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Windows;
using Common.Enums;
using Common.Extensions;
using Common.Interfaces;
using Data;
using global::Data.Enums;
using DataAdaptors.Common.GenericDataConnection;
using HFM.Data;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using Kent.Boogaart.HelperTrinity.Extensions;
using CommonServiceLocator;
using Unity;
using HFM.Properties;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;
using Common.Collections;
using HFM.DataConnections;
using System.Collections.ObjectModel;
using Common.Helpers;

namespace HFM
{
    /// <summary>
    /// Dynamic members are keyed off a dimension's path key, which the code expects to end in Path.
    /// For AccountPath the row holds AccountPath (the selected cache item), AccountPathCollection
    /// (the tree items), AccountPathIsValid, AccountPathDisplayText and AccountPathDisplayItemType,
    /// plus AccountItemType (the dimension type, reached by replacing Path with ItemType). Custom
    /// dimensions also get a PathDimName entry. Several methods move between these keys by
    /// stripping the four-character Path suffix or the ten-character Collection suffix.
    /// </summary>
    public class MultiAdaptorConfigurationRowViewModel : DynamicObject, IDynamicAccess, IProcessableRow, INotifyPropertyChanged
    {
        /// <summary>
        /// The container and the three services are resolved once, in the constructor, through the
        /// service locator.
        /// </summary>
        private IUnityContainer _container;
        private MultiAdaptorConfigurationTableViewModel _parent;
        private IValidationService _validationService;
        private IDataService _dataService;
        private IMappingService _mappingService;

        /// <summary>
        /// Reads the anchor's id directly, so Anchor must be assigned before this is read.
        /// </summary>
        public string AnchorId
        {
            get
            {
                return Anchor.Id;
            }
        }

        private string _containerName;
        public string ContainerName
        {
            get { return _containerName; }
            set
            {
                _containerName = value;
                OnPropertyChanged("ContainerName");
            }
        }
        /// <summary>
        /// Last mapped values recorded by GetMappedEntityItem, GetMappedPeriodItem,
        /// GetMappedYearItem and GetMappedValueItem. The validity checks test these fields, so the
        /// matching getter must run before the check.
        /// </summary>
        private string _mappedEntityValue = String.Empty;
        private string _mappedPeriodValue = String.Empty;
        private string _mappedYearValue = String.Empty;
        private string _mappedValueValue = String.Empty;

        /// <summary>
        /// Default Scenario, View and ICP member names read from the selected connection's
        /// configuration by the GetConnectionDefault methods, later tested with CheckMemberExists.
        /// </summary>
        private string _connectionDefaultScenarioItem = String.Empty;
        private string _connectionDefaultViewItem = String.Empty;
        private string _connectionDefaultICPItem = String.Empty;

        private IGenericDataObject _dataObject;
        public IGenericDataObject DataObject
        {
            get { return _dataObject; }
            // Moves the change subscription from the old object to the new one, so a replaced data
            // object no longer raises SourceValue or LastReadValueFormatted notifications on this
            // row.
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
                OnPropertyChanged("DataObject");
            }
        }

        private string _elementName;
        public string ElementName
        {
            get
            {
                return _elementName;
            }
            set
            {
                _elementName = value;
                OnPropertyChanged("ElementName");
            }
        }

        private DataType _dataType;
        public DataType DataType
        {
            get
            {
                return _dataType;
            }
            set
            {
                _dataType = value;
                OnPropertyChanged("DataType");
            }
        }

        private string _taxonomyId;
        public string TaxonomyId
        {
            get
            {
                return _taxonomyId;
            }
            set
            {
                _taxonomyId = value;
                OnPropertyChanged("TaxonomyId");
            }
        }

        public ITagAnchor Anchor
        {
            get;
            set;
        }

        public string AnchorIndex
        {
            get;
            set;
        }

        public string TablePosition
        {
            get;
            set;
        }

        /// <summary>
        /// Non-DPM documents show the resource label followed by AnchorIndex; DPM documents, and a
        /// row without a parent, show TablePosition unchanged.
        /// </summary>
        public string Position
        {
            get
            {
                String position = String.Empty;
                if (_parent != null && !_parent.Document.IsDPMDocument)
                {
                    position = String.Format("{0} {1}", Resources.HFMMultiAdaptorRowViewModelPositonLabel, AnchorIndex);
                }
                else
                {
                    position = TablePosition;
                }
                return position;
            }
        }

        /// <summary>
        /// Kept in the data object's configuration under ConnectionId rather than in a field; with
        /// no data object it reads as an empty string.
        /// </summary>
        public string ConnectionId
        {
            get
            {
                if (DataObject != null)
                {
                    return DataObject.Configuration["ConnectionId"];
                }
                return string.Empty;
            }
            // Only SelectedConnection sets this, and it needs a data object. A different id sets
            // the adaptor to Fail and marks the document dirty, while writing the same id again
            // only raises the notification.
            private set 
            {
                if (DataObject.Configuration["ConnectionId"] != value)
                {
                    Status = DataAdaptorStatus.Fail;
                    _parent.RaiseSetIsDirtyDocumentEvent();
                }
                DataObject.Configuration["ConnectionId"] = value;
                OnPropertyChanged("ConnectionId");
            }
        }

        /// <summary>
        /// Backing store for the dynamic members, following the key scheme described on the class.
        /// Values are cache items, collections, booleans, strings or enum values.
        /// </summary>
        private readonly IDictionary<string, object> data;

        private ObservableCollection<CellTextInfo> _cellTextItems;
        public ObservableCollection<CellTextInfo> CellTextItems
        {
            get
            {
                return _cellTextItems;
            }
            set
            {
                _cellTextItems = value;
                OnPropertyChanged("CellTextItems");
            }
        }

        private CellTextInfo _selectedCellTextItem;
        /// <summary>
        /// Derived from the CellTextOption configuration entry, not from the backing field. An
        /// empty entry selects the item flagged IsDefault, and a name found in CellTextItems
        /// selects that item. An unknown name yields a new placeholder carrying only the name, so
        /// the saved option still shows. The getter queries CellTextItems, which SetUpCellText
        /// fills only when the parent table uses cell text.
        /// </summary>
        public CellTextInfo SelectedCellTextItem
        {
            get
            {
                CellTextInfo cellTextInfo = null;
                if (DataObject != null)
                {
                    string cellTextItem = DataObject.Configuration["CellTextOption"];
                    if (string.IsNullOrEmpty(cellTextItem))
                    {
                        cellTextInfo = CellTextItems.Where(item => item.IsDefault).FirstOrDefault();
                    }
                    else
                    {
                        CellTextInfo info = CellTextItems.Where(item => item.Name == cellTextItem).FirstOrDefault();
                        if (info == null)
                        {
                            cellTextInfo = new CellTextInfo { Name = cellTextItem };
                        }
                        else
                        {
                            cellTextInfo = info;
                        }
                    }
                }
                return cellTextInfo;
            }
            // Null is ignored. The default item is persisted as an empty string, matching the
            // getter's fallback. A name that differs from the stored entry sets the adaptor to
            // Fail and marks the document dirty.
            set
            {
                if (value != null)
                {
                    if (DataObject.Configuration["CellTextOption"] != value.Name)
                    {
                        Status = DataAdaptorStatus.Fail;
                        _parent.RaiseSetIsDirtyDocumentEvent();
                    }
                    DataObject.Configuration["CellTextOption"] = value.IsDefault ? string.Empty : value.Name;
                    _selectedCellTextItem = value;
                    OnPropertyChanged("SelectedCellTextItem");
                }
            }
        }

        private bool _selectedCellTextItemValid;
        /// <summary>
        /// Set by SelectedCellTextItemValidOrInvalid.
        /// </summary>
        public bool SelectedCellTextItemValid
        {
            get
            {
                return _selectedCellTextItemValid;
            }
            set
            {
                _selectedCellTextItemValid = value;
                OnPropertyChanged("SelectedCellTextItemValid");
            }
        }

        /// <summary>
        /// Fetched from the parent table on every read rather than cached here.
        /// </summary>
        public ObservableCollection<HFMConnectionBase> Connections
        {
            get
            {
                return _parent.GetAllAVailableConnections();
            }
        }

        private HFMConnectionBase _selectedConnection;
        public HFMConnectionBase SelectedConnection
        {
            get
            {
                return _selectedConnection;
            }
            // Order matters: the connection id is written first, then the dimension data is
            // rebuilt from the configuration against the new connection. Setting null clears the
            // id to an empty string, and the rebuild then does nothing.
            set
            {
                _selectedConnection = value;
                ConnectionId = _selectedConnection != null ? _selectedConnection.UniqueId : string.Empty;
                OnPropertyChanged("SelectedConnection");
                SetUpDataFromDataObjectConfiguration();
            }
        }

        private string _lastReadEnumValue;
        public string LastReadEnumValue
        {
            get
            {
                return _lastReadEnumValue;
            }
            set
            {
                _lastReadEnumValue = value;
                OnPropertyChanged("LastReadEnumValue");
            }
        }

        /// <summary>
        /// The getter reads DataObject directly, so it needs a data object. The setter skips the
        /// store when there is no data object, but still raises both notifications so the formatted
        /// text refreshes.
        /// </summary>
        public string LastReadValue
        {
            get
            {
                return DataObject.AdaptorLastReadValue;
            }
            set
            {
                if (DataObject != null)
                {
                    DataObject.AdaptorLastReadValue = value;
                }
                OnPropertyChanged("LastReadValue");
                OnPropertyChanged("LastReadValueFormatted");
            }
        }

        /// <summary>
        /// When LastReadValueValid is true, the value is formatted with the document's format
        /// culture and the data object's type; otherwise the raw text is returned. In both cases a
        /// DPM document with an Enumeration or Boolean data type uses LastReadEnumValue instead of
        /// LastReadValue.
        /// </summary>
        public string LastReadValueFormatted
        {
            get
            {
                if (LastReadValueValid)
                {
                    if (_parent.Document.IsDPMDocument)
                    {
                        if (DataType == DataType.Enumeration || DataType == DataType.Boolean)
                        {
                            return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue);
                        }
                    }

                    return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue);
                }
                string lastReadValue = string.Empty;
                if (_parent.Document.IsDPMDocument)
                {
                    if (DataType == DataType.Enumeration || DataType == DataType.Boolean)
                    {
                        lastReadValue = LastReadEnumValue;
                        return lastReadValue;
                    }
                }
                lastReadValue = LastReadValue;
                return lastReadValue;
            }
        }

        /// <summary>
        /// Formats the data object's current value with the document culture. For Enumeration or
        /// Boolean types in a DPM document it formats FormattedDisplayValue instead of Value.
        /// </summary>
        public string SourceValue
        {
            get
            {
                if (_parent.Document.IsDPMDocument)
                {
                    if (DataType == DataType.Boolean || DataType == DataType.Enumeration)
                    {
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue); 
                    }
                }
                return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value);
            }
        }

        /// <summary>
        /// Kept on the data object. With no data object it reads as Fail, and the setter only
        /// raises the notification.
        /// </summary>
        public DataAdaptorStatus Status
        {
            get
            {
                if (DataObject != null)
                {
                    return DataObject.AdaptorStatus;
                }
                return DataAdaptorStatus.Fail;
            }
            set
            {
                if (DataObject != null)
                {
                    DataObject.AdaptorStatus = value;
                }
                OnPropertyChanged("Status");
            }
        }

        private bool _lastReadValueValid;
        public bool LastReadValueValid
        {
            get
            {
                return _lastReadValueValid;
            }
            set
            {
                _lastReadValueValid = value;
                OnPropertyChanged("LastReadValueValid");
            }
        }

        internal bool IsLoading
        {
            get;
            set;
        }

        /// <summary>
        /// One-shot flag read by TrySetMember. When true, a null assignment restores the mapped or
        /// default member instead of being ignored. It is reset to false after every assignment
        /// that is handled, including non-null ones.
        /// </summary>
        public bool ResetToMappedValue
        {
            get;
            set;
        }

        /// <summary>
        /// Lists only dictionary keys. The named properties handled in TryGetMember are real
        /// properties and do not appear here.
        /// </summary>
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return data.Keys;
        }

        /// <summary>
        /// Named properties are returned directly; any other name is looked up in the dictionary,
        /// and an unknown name yields null. Always returns true, so binding to a missing dynamic
        /// member never raises a binder error.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            switch (binder.Name)
            {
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
            return true;
        }

        /// <summary>
        /// Status is matched by text against every DataAdaptorStatus value, so the value must print
        /// as a member name; First throws when nothing matches. ContainerName is stored as a
        /// string. Every other name goes through the dictionary. A null value without
        /// ResetToMappedValue changes nothing and only raises PropertyChanged, so the bound control
        /// re-reads its previous value.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (binder.Name == "Status")
            {
                Status = EnumHelper.AsList<DataAdaptorStatus>().Where(en => en.ToString() == value.ToString()).First();
            }
            else if (binder.Name == "ContainerName")
            {
                ContainerName = value as string;
            }
            else
                if ((value != null || ResetToMappedValue == true))
            {
                // A null here means a reset. AssignNullValue clears or restores the member and
                // returns the restored mapped item or null, and the rest of the method works with
                // that result.
                if (value == null)
                {
                    value = AssignNullValue(binder);
                }
                else
                {
                    // Stored through the indexer so listeners see the change. Picking an account
                    // also moves every custom dimension to that account's top custom member.
                    this[binder.Name] = value;
                    if (binder.Name == "AccountPath")
                    {
                        SetUpValidTopCustomMembers(value);
                    }
                }

                ResetToMappedValue = false;

                // Bookkeeping keys (collections, display mode, display text, validity) are
                // excluded, so only a real member change sets the adaptor to Fail and marks the
                // document dirty. The label key is made by dropping the last four characters:
                // EntityPath gives EntityLabel.
                if (!binder.Name.Contains("Collection") && !binder.Name.Contains("DisplayItemType") && !binder.Name.Contains("DisplayText") && !binder.Name.Contains("IsValid"))
                {
                    Status = DataAdaptorStatus.Fail;
                    _parent.RaiseSetIsDirtyDocumentEvent();//Required for individual row changes
                    string itemName = binder.Name;
                    string itemKeyBase = itemName.Substring(0, itemName.Length - 4);
                    string itemLabel = String.Format("{0}Label", itemKeyBase);

                    // Makes sure both configuration entries exist before they are written below.
                    if (!DataObject.Configuration.ContainsKey(itemName))
                    {
                        DataObject.Configuration.Add(itemName, String.Empty);
                    }

                    if (!DataObject.Configuration.ContainsKey(itemLabel))
                    {
                        DataObject.Configuration.Add(itemLabel, String.Empty);
                    }

                    // For a cache item from the tree, its display mode wins. If it differs from
                    // the stored mode, every item in the dimension's collection switches to it and
                    // the stored mode is updated. Mapped member items store an empty path and
                    // label, so on the next SetUpData an empty path makes the mapped or default
                    // item resolve again.
                    if (value is IHFMCacheItem)
                    {
                        IHFMCacheItem itemFromTree = value as IHFMCacheItem;
                        string dimensionDisplayTypeKey = String.Format("{0}DisplayItemType", itemName);
                        HFMMemberSelectorControlDisplayItemsTypeEnum displayType = (HFMMemberSelectorControlDisplayItemsTypeEnum)this[dimensionDisplayTypeKey];
                        if (itemFromTree.CustomDisplayItemsType != displayType)
                        {
                            string collectionName = String.Format("{0}Collection", itemName);
                            var collection = (this[collectionName] as IEnumerable).Cast<IHFMCacheItem>().ToList();
                            collection.ForEach(item => item.CustomDisplayItemsType = itemFromTree.CustomDisplayItemsType);
                            this[dimensionDisplayTypeKey] = itemFromTree.CustomDisplayItemsType;
                        }

                        string path = itemFromTree.IsMappedMemberItem() ? String.Empty : itemFromTree.Path;
                        string label = itemFromTree.IsMappedMemberItem() ? String.Empty : itemFromTree.Label;
                        string itemKeyLabel = itemName.Substring(0, itemName.Length - 4);
                        DataObject.Configuration[String.Format("{0}Label", itemKeyLabel)] = label;
                        DataObject.Configuration[itemName] = path;

                        this[String.Format("{0}DisplayText", itemName)] = itemFromTree.DisplayText;
                    }
                }

                // The indexer above has already stored the new display mode. Here it is pushed
                // onto the selected item and every collection item, and the display text is
                // recomputed; for example, AccountPathDisplayItemType updates AccountPath and
                // AccountPathCollection.
                if (binder.Name.Contains("DisplayItemType"))
                {
                    HFMMemberSelectorControlDisplayItemsTypeEnum newValue = (HFMMemberSelectorControlDisplayItemsTypeEnum)this[binder.Name];
                    string itemName = binder.Name.Replace("DisplayItemType", String.Empty);
                    IHFMCacheItem item = this[itemName] as IHFMCacheItem;
                    if (item != null)
                    {
                        item.CustomDisplayItemsType = newValue;
                    }
                    UpdateDisplayText(itemName, item);
                    UpdateCollectionDisplayType(itemName, newValue);
                }
            }
            else
            {
                OnPropertyChanged(binder.Name);
            }
            return true;
        }

        /// <summary>
        /// Finds the dimension type under the matching ItemType key. Account and Custom members are
        /// cleared in both the dictionary and the configuration, and clearing the account clears
        /// every custom member too. Other dimensions fall back to their mapped or
        /// connection-default item. Its validity is checked after GetMappedMemberItem has refreshed
        /// the stored mapped value, and the item is returned so TrySetMember writes it back.
        /// Returns null when nothing is restored.
        /// </summary>
        private object AssignNullValue(SetMemberBinder binder)
        {
            HFMDimensionType type = (HFMDimensionType)this[binder.Name.Replace("Path", "ItemType")];
            if (type == HFMDimensionType.Account || type == HFMDimensionType.Custom)
            {
                UpdateConfiguration(null, binder.Name);

                if (type == HFMDimensionType.Account)
                {
                    SetAllCustomMembersToNull();
                }
            }
            else
            {
                var newItem = GetMappedMemberItem(binder.Name, type);
                if (newItem != null)
                {
                    this[binder.Name] = newItem;
                    this[binder.Name + "IsValid"] = IsValidMappedMember(type);
                    return newItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Clears every custom dimension, turning each ItemType key back into its Path key.
        /// </summary>
        private void SetAllCustomMembersToNull()
        {
            var customTypes = GetCustomTypeKeys();

            foreach (string customType in customTypes)
            {
                UpdateConfiguration(null, customType.Replace("ItemType", "Path"));
            }
        }

        /// <summary>
        /// Runs when the account changes; values that are not account cache items are ignored. For
        /// each custom dimension it reads the dimension name from the PathDimName entry and asks
        /// the account for its top custom member id in that dimension. It then resolves the first
        /// valid path for that id and looks the member up in the dimension's collection. The
        /// result, which may be null, is stored through UpdateConfiguration.
        /// </summary>
        private void SetUpValidTopCustomMembers(object account)
        {
            CustomHFMAccountCacheItem accountCacheItem = account as CustomHFMAccountCacheItem;
            if (accountCacheItem == null)
            {
                return;
            }

            var customTypes = GetCustomTypeKeys();

            foreach (string customType in customTypes)
            {
                string dimensionName = data[customType.Replace("ItemType", "PathDimName")] as string;
                string pathKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, dimensionName, SelectedConnection.CustomDimensionMappings);
                IHFMCacheItem item = GetCacheItem(pathKey, dimensionName, GetTopCustomItemId(accountCacheItem, dimensionName));
                UpdateConfiguration(item, pathKey);
            }
        }

        /// <summary>
        /// Returns the item-type keys whose stored dimension type is Custom.
        /// </summary>
        private IReadOnlyCollection<string> GetCustomTypeKeys()
        {
            return GetKeysThatEndWithItemType().Where(key => (HFMDimensionType)this[key] == HFMDimensionType.Custom).ToReadOnly();
        }

        /// <summary>
        /// The DisplayItemType exclusion is needed because keys such as AccountPathDisplayItemType
        /// also end in ItemType but hold a display mode, not a dimension type.
        /// </summary>
        private IEnumerable<string> GetKeysThatEndWithItemType()
        {
            return data.Keys.Where(key => key.EndsWith("ItemType") && !key.EndsWith("DisplayItemType"));
        }

        /// <summary>
        /// Translates the dimension name through the selected connection into the id, name and item
        /// type the account lookup takes.
        /// </summary>
        private int GetTopCustomItemId(CustomHFMAccountCacheItem accountCacheItem, string dimensionName)
        {
            return accountCacheItem.GetTopCustomMemberId(SelectedConnection.GetCustomDimensionID(dimensionName), SelectedConnection.GetDimensionName(dimensionName), SelectedConnection.GetCustomDimensionItemType(dimensionName));
        }

        /// <summary>
        /// The connection resolves a path for the id and then searches the pathKey's Collection
        /// entry for the matching member.
        /// </summary>
        private IHFMCacheItem GetCacheItem(string pathKey, string dimensionName, int topCustomId)
        {
            string path = SelectedConnection.GetFirstValidPathForItemByIdForCustomDimensions(topCustomId, dimensionName);
            var collection = ((IEnumerable)this[pathKey + "Collection"]).Cast<object>();
            return SelectedConnection.GetMetaDataCacheItemFromTree(path, collection, HFMDimensionType.Custom, dimensionName);
        }

        /// <summary>
        /// Keeps the dictionary and the configuration in step. A null item stores null with IsValid
        /// false and empty path and label. Otherwise the item's Path and Label are written, the
        /// label under the key with Path replaced by Label.
        /// </summary>
        private void UpdateConfiguration(IHFMCacheItem item, string pathKey)
        {
            this[pathKey] = item;
            this[pathKey + "IsValid"] = item != null;
            DataObject.Configuration[pathKey] = (item != null ? item.Path : null) ?? string.Empty;
            DataObject.Configuration[pathKey.Replace("Path", "Label")] = (item != null ? item.Label : null) ?? string.Empty;
        }

        /// <summary>
        /// A null item clears the text to an empty string.
        /// </summary>
        private void UpdateDisplayText(string dimensionKey, IHFMCacheItem item)
        {
            string displayTextKey = dimensionKey + "DisplayText";
            this[displayTextKey] = (item != null ? item.DisplayText : null) ?? string.Empty;
        }

        /// <summary>
        /// Applies the mode to every item in the dimension's collection, so the tree shows the same
        /// format as the selection.
        /// </summary>
        private void UpdateCollectionDisplayType(string dimensionKey, HFMMemberSelectorControlDisplayItemsTypeEnum displayType)
        {
            string collectionKey = dimensionKey + "Collection";
            IEnumerable<IHFMCacheItem> collection = ((IEnumerable)this[collectionKey]).Cast<IHFMCacheItem>();
            foreach (var item in collection)
            {
                item.CustomDisplayItemsType = displayType;
            }
        }

        /// <summary>
        /// Tests the value stored by the last mapped or default getter for that dimension, so it
        /// must run after that getter. Account, Custom and any other type give false.
        /// </summary>
        private bool IsValidMappedMember(HFMDimensionType dimensionType)
        {
            bool result = false;
            switch (dimensionType)
            {
                case HFMDimensionType.Entity:
                    result = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Entity, _mappedEntityValue);
                    break;
                case HFMDimensionType.Period:
                    result = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Period, _mappedPeriodValue);
                    break;
                case HFMDimensionType.Year:
                    result = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Year, _mappedYearValue);
                    break;
                case HFMDimensionType.Value:
                    result = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Value, _mappedValueValue);
                    break;
                case HFMDimensionType.Scenario:
                    result = SelectedConnection.CheckMemberExists(HFMDimensionType.Scenario, _connectionDefaultScenarioItem);
                    break;
                case HFMDimensionType.View:
                    result = SelectedConnection.CheckMemberExists(HFMDimensionType.View, _connectionDefaultViewItem);
                    break;
                case HFMDimensionType.Icp:
                    result = SelectedConnection.CheckMemberExists(HFMDimensionType.Icp, _connectionDefaultICPItem);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Entity, Period, Year and Value come from the document's mappings, while Scenario, View
        /// and ICP come from connection defaults; other types give null. Each call also refreshes
        /// the matching stored value used by the validity checks.
        /// </summary>
        private CustomHFMMetadataCacheItem GetMappedMemberItem(string configKeyPath, HFMDimensionType dimensionType)
        {
            CustomHFMMetadataCacheItem item = null;
            switch (dimensionType)
            {
                case HFMDimensionType.Entity:
                    item = GetMappedEntityItem();
                    break;
                case HFMDimensionType.Period:
                    item = GetMappedPeriodItem();
                    break;
                case HFMDimensionType.Year:
                    item = GetMappedYearItem();
                    break;
                case HFMDimensionType.Value:
                    item = GetMappedValueItem();
                    break;
                case HFMDimensionType.Scenario:
                    item = GetConnectionDefaultScenarioItem();
                    break;
                case HFMDimensionType.View:
                    item = GetConnectionDefaultViewItem();
                    break;
                case HFMDimensionType.Icp:
                    item = GetConnectionDefaultICPItem();
                    break;
            }
            return item;
        }

        /// <summary>
        /// Missing keys read as null. The setter raises notifications for the key and its
        /// DisplayText key only when the stored object changes. The comparison is by reference, so
        /// an equal string from another instance, or a freshly boxed bool or enum, still counts as
        /// a change.
        /// </summary>
        public object this[string columnName]
        {
            get
            {
                if (data.ContainsKey(columnName))
                {
                    return data[columnName];
                }
                return null;
            }
            set
            {
                if (!data.ContainsKey(columnName))
                {
                    data.Add(columnName, value);
                    OnPropertyChanged(columnName);
                    OnPropertyChanged(String.Format("{0}DisplayText", columnName));
                }
                else
                {
                    if (data[columnName] != value)
                    {
                        data[columnName] = value;
                        OnPropertyChanged(columnName);
                        OnPropertyChanged(String.Format("{0}DisplayText", columnName));
                    }
                }
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Setting Status here, before any data object exists, only raises the notification.
        /// DataObject must be assigned before Initialise does any work.
        /// </summary>
        public MultiAdaptorConfigurationRowViewModel(MultiAdaptorConfigurationTableViewModel parent)
        {
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _parent = parent;
            _validationService = _container.Resolve<IValidationService>();
            _dataService = _container.Resolve<IDataService>();
            _mappingService = _container.Resolve<IMappingService>();
            Status = DataAdaptorStatus.Fail;
            data = new Dictionary<string, object>();
        }

        /// <summary>
        /// Order matters: the connection is chosen first, and its setter already rebuilds the
        /// dimension data. Cell texts are then loaded from that connection, and the dimension data
        /// is rebuilt once more. Without a data object nothing happens.
        /// </summary>
        public void Initialise()
        {
            if (DataObject != null)
            {
                SetUpConnectionFromDataObjectConfiguration();
                SetUpCellText();
                SetUpDataFromDataObjectConfiguration();
            }
        }

        /// <summary>
        /// When the table does not use cell text, CellTextItems keeps its earlier value; with no
        /// connection the new list stays empty.
        /// </summary>
        private void SetUpCellText()
        {
            if (_parent.UsesCellText)
            {
                CellTextItems = new ObservableCollection<CellTextInfo>();
                if (SelectedConnection != null)
                {
                    SelectedConnection.GetCellTexts().ForEach(ct => CellTextItems.Add(ct));
                }
            }
        }

        /// <summary>
        /// If the connection requires a fingerprint check and the configuration fingerprint does
        /// not match, nothing is rebuilt and the dictionary keeps its previous contents. Otherwise
        /// Account is set up first, then each custom dimension, then the mapped and default
        /// dimensions.
        /// </summary>
        private void SetUpDataFromDataObjectConfiguration()
        {
            if (DataObject != null && SelectedConnection!= null)
            {
                HFMConnectionBase conn = SelectedConnection;
                bool canConfigureFromDataObject = conn.IsCheckFingerPrint() ? conn.DoesConfigFingerPrintMatched(conn.FingerPrint) : true;

                if (canConfigureFromDataObject)
                {
                    SetUpData(HFMDimensionType.Account, string.Empty, conn);
                    foreach (var customName in conn.GetCustomDimensionNamesAndUniqueNames())
                    {
                        SetUpData(HFMDimensionType.Custom, customName.Value, conn);
                    }
                    SetUpData(HFMDimensionType.Entity, string.Empty, conn);
                    SetUpData(HFMDimensionType.Period, string.Empty, conn);
                    SetUpData(HFMDimensionType.Year, string.Empty, conn);
                    SetUpData(HFMDimensionType.Value, string.Empty, conn);
                    SetUpData(HFMDimensionType.Scenario, string.Empty, conn);
                    SetUpData(HFMDimensionType.View, string.Empty, conn);
                    SetUpData(HFMDimensionType.Icp, string.Empty, conn);
                }
            }
        }

        /// <summary>
        /// Selects the connection whose UniqueId equals the configured ConnectionId. No match sets
        /// SelectedConnection to null, which clears ConnectionId to an empty string and, if an id
        /// was stored, sets the row to Fail and marks the document dirty.
        /// </summary>
        public void SetUpConnectionFromDataObjectConfiguration()
        {
            if (DataObject != null)
            {
                string configConnectionId = DataObject.Configuration["ConnectionId"];
                HFMConnectionBase connection = Connections.Where(conn => conn.UniqueId == configConnectionId).FirstOrDefault();
                SelectedConnection = connection;
            }
        }

        /// <summary>
        /// Writes straight into the dictionary, bypassing the indexer, so no PropertyChanged is
        /// raised for these keys. Missing path and label configuration entries are added as empty
        /// strings first.
        /// </summary>
        private void SetUpData(HFMDimensionType hfmDimensionType, string customDimensionUniqueName, HFMConnectionBase conn)
        {
            string pathKey = HFMHelper.GetPathConfigKey(hfmDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);
            string labelKey = HFMHelper.GetLabelConfigKey(hfmDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);
            string itemKey = HFMHelper.GetConfigKeyForItemType(hfmDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);

            if (!DataObject.Configuration.ContainsKey(pathKey))
            {
                DataObject.Configuration.Add(pathKey, string.Empty);
            }

            if (!DataObject.Configuration.ContainsKey(labelKey))
            {
                DataObject.Configuration.Add(labelKey, string.Empty);
            }

            // The tree is read again from the connection on every call, so each rebuild stores a
            // new collection instance.
            var item = new ObservableCollection<object>(conn.GetTree(hfmDimensionType, customDimensionUniqueName));
            data[String.Format("{0}Collection", pathKey)] = item;
            data[itemKey] = hfmDimensionType;

            // Resolution order: a stored path is looked up in the tree. If it is not found but a
            // label remains, an old-member placeholder is built and flagged invalid. If it is not
            // found and there is no label, the first member of the hierarchy is chosen and written
            // back to the configuration. An empty path uses the mapped or default item, while
            // Account and Custom stay null, which makes IsValid false.
            bool isValid = true;
            string memberPath = DataObject.Configuration.ContainsKey(pathKey) ? DataObject.Configuration[pathKey] : String.Empty;
            IHFMCacheItem cacheItem = null;
            if (!string.IsNullOrEmpty(memberPath))
            {
                if (hfmDimensionType == HFMDimensionType.Account)
                {
                    cacheItem = conn.GetAccountCacheItemFromTree(memberPath, item);
                }
                else
                {
                    cacheItem = conn.GetMetaDataCacheItemFromTree(memberPath, item, hfmDimensionType, customDimensionUniqueName);
                }

                if (cacheItem == null)
                {
                    if (!String.IsNullOrEmpty(DataObject.Configuration.ContainsKey(labelKey) ? DataObject.Configuration[labelKey] : String.Empty))
                    {
                        cacheItem = HFMHelper.CreateOldHFMMember(DataObject, hfmDimensionType, customDimensionUniqueName, conn.CustomDimensionMappings);
                        isValid = false;
                    }
                    else
                    {
                        cacheItem = HFMHelper.SelectFirstMemberFromHierarchy(item);
                        if (cacheItem != null)
                        {
                            DataObject.Configuration[pathKey] = cacheItem.Path;
                            DataObject.Configuration[labelKey] = cacheItem.DisplayText;
                        }
                    }
                }
            }
            else
            {
                switch (hfmDimensionType)
                {
                    case HFMDimensionType.Entity:
                        cacheItem = GetMappedEntityItem();
                        break;
                    case HFMDimensionType.Period:
                        cacheItem = GetMappedPeriodItem();
                        break;
                    case HFMDimensionType.Year:
                        cacheItem = GetMappedYearItem();
                        break;
                    case HFMDimensionType.Value:
                        cacheItem = GetMappedValueItem();
                        break;
                    case HFMDimensionType.Scenario:
                        cacheItem = GetConnectionDefaultScenarioItem();
                        break;
                    case HFMDimensionType.View:
                        cacheItem = GetConnectionDefaultViewItem();
                        break;
                    case HFMDimensionType.Icp:
                        cacheItem = GetConnectionDefaultICPItem();
                        break;
                }
            }

            // The display mode is reset to name and description on every setup, dropping any
            // earlier choice.
            data[pathKey] = cacheItem;
            data[pathKey + "DisplayText"] = cacheItem == null ? string.Empty : cacheItem.DisplayText;
            data[pathKey + "IsValid"] = cacheItem != null && isValid;
            data[pathKey + "DisplayItemType"] = HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
            if (!String.IsNullOrWhiteSpace(customDimensionUniqueName))
            { // this is a custom dimension, so make sure we store the name!!
                data[pathKey + "DimName"] = customDimensionUniqueName;
            }
        }

        /// <summary>
        /// The name is kept in a field so the validity checks can test that it exists on the
        /// connection.
        /// </summary>
        private CustomHFMMetadataCacheItem GetConnectionDefaultScenarioItem()
        {
            _connectionDefaultScenarioItem = HFMHelper.GetConnectionDefaultScenarioItem(SelectedConnection.Configuration);
            return HFMHelper.GetConnectionDefaultFormattedItem(_connectionDefaultScenarioItem);
        }

        private CustomHFMMetadataCacheItem GetConnectionDefaultICPItem()
        {
            _connectionDefaultICPItem = HFMHelper.GetConnectionDefaultICPItem(SelectedConnection.Configuration);
            return HFMHelper.GetConnectionDefaultFormattedItem(_connectionDefaultICPItem);
        }

        private CustomHFMMetadataCacheItem GetConnectionDefaultViewItem()
        {
            _connectionDefaultViewItem = HFMHelper.GetConnectionDefaultViewItem(SelectedConnection.Configuration);
            return HFMHelper.GetConnectionDefaultFormattedItem(_connectionDefaultViewItem);
        }

        /// <summary>
        /// Records the mapped value for later validity checks and tags the item with its mapping
        /// type, which SetAllDimensionsMembersValidOrInvalid switches on.
        /// </summary>
        private CustomHFMMetadataCacheItem GetMappedValueItem()
        {
            CustomHFMMetadataCacheItem item = GetMappedItemInternal(MappingIdentifierType.UnitValue);
            _mappedValueValue = item.MappedValue;
            item.HFMMappedItemType = HFMMappingDimensionType.Value;
            return item;
        }

        /// <summary>
        /// All four mapped getters resolve through here, using the document, data object, mapping
        /// service and selected connection.
        /// </summary>
        private CustomHFMMetadataCacheItem GetMappedItemInternal(MappingIdentifierType mappingType)
        {
            return HFMHelper.GetMappedItem(mappingType, _parent.Document, DataObject, _mappingService, SelectedConnection);
        }

        private CustomHFMMetadataCacheItem GetMappedYearItem()
        {
            CustomHFMMetadataCacheItem item = GetMappedItemInternal(MappingIdentifierType.PeriodYear);
            _mappedYearValue = item.MappedValue;
            item.HFMMappedItemType = HFMMappingDimensionType.Year;
            return item;
        }

        private CustomHFMMetadataCacheItem GetMappedEntityItem()
        {
            CustomHFMMetadataCacheItem item = GetMappedItemInternal(MappingIdentifierType.EntityIdentifier);
            _mappedEntityValue = item.MappedValue;
            item.HFMMappedItemType = HFMMappingDimensionType.Entity;
            return item;
        }

        private CustomHFMMetadataCacheItem GetMappedPeriodItem()
        {
            CustomHFMMetadataCacheItem item = GetMappedItemInternal(MappingIdentifierType.PeriodMonth);
            _mappedPeriodValue = item.MappedValue;
            item.HFMMappedItemType = HFMMappingDimensionType.Period;
            return item;
        }

        /// <summary>
        /// Same rebuild as SetUpDataFromDataObjectConfiguration but without its null checks, so
        /// SelectedConnection and DataObject must already be set.
        /// </summary>
        internal void RefreshMembersFromTheDataObjectConfiguration()
        {
            HFMConnectionBase conn = SelectedConnection;
            bool canConfigureFromDataObject = conn.IsCheckFingerPrint() ? conn.DoesConfigFingerPrintMatched(conn.FingerPrint) : true;

            if (canConfigureFromDataObject)
            {
                SetUpData(HFMDimensionType.Account, string.Empty, conn);
                foreach (var customName in conn.GetCustomDimensionNamesAndUniqueNames())
                {
                    SetUpData(HFMDimensionType.Custom, customName.Value, conn);
                }
                SetUpData(HFMDimensionType.Entity, string.Empty, conn);
                SetUpData(HFMDimensionType.Period, string.Empty, conn);
                SetUpData(HFMDimensionType.Year, string.Empty, conn);
                SetUpData(HFMDimensionType.Value, string.Empty, conn);
                SetUpData(HFMDimensionType.Scenario, string.Empty, conn);
                SetUpData(HFMDimensionType.View, string.Empty, conn);
                SetUpData(HFMDimensionType.Icp, string.Empty, conn);
            }
        }

        /// <summary>
        /// Sets every IsValid entry to false by writing the dictionary directly, so bound controls
        /// get no notification.
        /// </summary>
        internal void SetAllOtherDimensionsSelectedDynamicMembersInvalid()
        {
            data.Where(item => item.Key.Contains("IsValid")).ToList().ForEach(item => data[item.Key] = false);
        }

        /// <summary>
        /// Recomputes validity for each dimension found through its Collection key. For
        /// AccountPathCollection, dropping ten characters gives the path key AccountPath, and
        /// dropping fourteen gives Account, whose ItemType key gives the dimension type.
        /// </summary>
        internal void SetAllDimensionsMembersValidOrInvalid()
        {
            IDictionary<string, object> dataDictionary = this.data;

            var dimensionStores = dataDictionary.Where(item => item.Key.Contains("Collection")).Select(key => key.Key).ToList();
            foreach (var dimensionStore in dimensionStores)
            {
                bool validate = true;

                string pathKey = dimensionStore.Substring(0, dimensionStore.Length - 10);
                string pathKeyBase = dimensionStore.Substring(0, dimensionStore.Length - 14);

                IHFMCacheItem item = dataDictionary[pathKey] as IHFMCacheItem;
                ObservableCollection<object> collection = dataDictionary[dimensionStore] as ObservableCollection<object>;

                string path = item == null ? string.Empty : item.Path;

                HFMDimensionType type = (HFMDimensionType)this[String.Format("{0}ItemType", pathKeyBase)];
                // An empty path on a mapped or default dimension is not judged against the tree.
                // The mapped or default item is resolved again and checked against the connection,
                // and the tree check below is skipped.
                if (String.IsNullOrEmpty(path) && type != HFMDimensionType.Account && type != HFMDimensionType.Custom)
                {
                    // Can't have blank path - only if this is a mapped item / default item (ie Entity / Value etc)
                    if (type == HFMDimensionType.Scenario || type == HFMDimensionType.View ||
                        type == HFMDimensionType.Icp || item.IsMappedMemberItem())
                    {
                        bool isValidPath = false;
                        validate = false;
                        // Mapped items are resolved again by their mapping type and tested with
                        // IsMappedValueIsValid.
                        switch (item.HFMMappedItemType)
                        {
                            case HFMMappingDimensionType.Entity:
                                this[pathKey] = GetMappedEntityItem();
                                isValidPath = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Entity, _mappedEntityValue);
                                break;
                            case HFMMappingDimensionType.Year:
                                this[pathKey] = GetMappedYearItem();
                                isValidPath = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Year, _mappedYearValue);
                                break;
                            case HFMMappingDimensionType.Period:
                                this[pathKey] = GetMappedPeriodItem();
                                isValidPath = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Period, _mappedPeriodValue);
                                break;
                            case HFMMappingDimensionType.Value:
                                this[pathKey] = GetMappedValueItem();
                                isValidPath = SelectedConnection.IsMappedValueIsValid(HFMMappingDimensionType.Value, _mappedValueValue);
                                break;
                        }

                        // Scenario, View and ICP are matched by dimension type, and their defaults
                        // are tested with CheckMemberExists.
                        switch (type)
                        {
                            case HFMDimensionType.Scenario:
                                this[pathKey] = GetConnectionDefaultScenarioItem();
                                isValidPath = SelectedConnection.CheckMemberExists(HFMDimensionType.Scenario, _connectionDefaultScenarioItem);
                                break;
                            case HFMDimensionType.View:
                                this[pathKey] = GetConnectionDefaultViewItem();
                                isValidPath = SelectedConnection.CheckMemberExists(HFMDimensionType.View, _connectionDefaultViewItem);
                                break;
                            case HFMDimensionType.Icp:
                                this[pathKey] = GetConnectionDefaultICPItem();
                                isValidPath = SelectedConnection.CheckMemberExists(HFMDimensionType.Icp, _connectionDefaultICPItem);
                                break;
                        }

                        // Validity goes straight into the dictionary without a notification, while
                        // the display text is set through the indexer.
                        dataDictionary[pathKey + "IsValid"] = isValidPath;
                        this[pathKey + "DisplayText"] = item == null ? string.Empty : item.DisplayText;
                    }
                }

                // Otherwise the member is valid only when its path is found in the dimension's
                // collection. An empty path, including a cleared Account or Custom member, gives
                // false.
                if (validate == true)
                {
                    string customDimensionUniqueName = string.Empty;
                    if (type == HFMDimensionType.Custom)
                    {
                        customDimensionUniqueName = data[pathKey + "DimName"].ToString();
                    }
                    
                    this[pathKey + "DisplayText"] = item == null ? string.Empty : item.DisplayText;
                    IHFMCacheItem cacheItemInCollection = null;
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (type == HFMDimensionType.Account)
                        {
                            cacheItemInCollection = SelectedConnection.GetAccountCacheItemFromTree(path, collection);
                        }
                        else
                        {
                            cacheItemInCollection = SelectedConnection.GetMetaDataCacheItemFromTree(path, collection, type, customDimensionUniqueName);
                            // A custom member that exists must also be allowed for the selected
                            // account. This is checked with a partial POV built from the member's
                            // id and label, and it is skipped when the account or the member is
                            // not of the expected cache item type.
                            if (cacheItemInCollection != null && type == HFMDimensionType.Custom)
                            {
                                CustomHFMAccountCacheItem account = dataDictionary["AccountPath"] as CustomHFMAccountCacheItem;
                                CustomHFMMetadataCacheItem customMember = dataDictionary[pathKey] as CustomHFMMetadataCacheItem;

                                if (account != null && customMember != null)
                                {
                                    HfmPovInfo partialPov = new HfmPovInfo(customMember.MetadataCacheItem.Id, customMember.MetadataCacheItem.Label);

                                    if (!SelectedConnection.IsCustomDimensionValidForAccount(account.AccountCacheItem.Id, customDimensionUniqueName, partialPov))
                                    {
                                        cacheItemInCollection = null;
                                    }
                                }
                            }
                        }
                    }
                    dataDictionary[pathKey + "IsValid"] = cacheItemInCollection != null ? true : false;
                }
            }
        }

        /// <summary>
        /// A missing key gives false. The stored value is parsed from its text, so it must be a
        /// boolean.
        /// </summary>
        internal bool IsDimensionMemberValid(string dynamicMemberName)
        {
            string validSwitch = String.Format("{0}IsValid", dynamicMemberName);
            return data.ContainsKey(validSwitch) && bool.Parse(data[validSwitch].ToString());
        }

        /// <summary>
        /// Casts each IsValid value to bool. With no IsValid entries, for example after
        /// ClearDynamicProperties, the result is true.
        /// </summary>
        internal bool AreAllDimensionMembersValid()
        {
            return data.Where(item => item.Key.Contains("IsValid")).All(item => (bool)item.Value);
        }

        /// <summary>
        /// Empties the dictionary; afterwards every dynamic member reads as null until SetUpData
        /// runs again.
        /// </summary>
        internal void ClearDynamicProperties()
        {
            if (data != null)
            {
                data.Clear();
            }
        }

        /// <summary>
        /// Forwards data object changes to the row properties derived from them, so bound cells
        /// refresh.
        /// </summary>
        void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                OnPropertyChanged("SourceValue");
            }
            if (e.PropertyName == "AdaptorLastReadValue")
            {
                OnPropertyChanged("LastReadValueFormatted");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal bool IsSelectedConnectionValid()
        {
            return SelectedConnection != null;
        }

        /// <summary>
        /// Starts from false. With cell text in use, the selection must exist and its name must
        /// appear in CellTextItems, so a placeholder for an unknown saved option stays invalid.
        /// Without cell text the row is always valid.
        /// </summary>
        internal void SelectedCellTextItemValidOrInvalid(bool usesCellText)
        {
            SelectedCellTextItemValid = false;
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
    }
}
