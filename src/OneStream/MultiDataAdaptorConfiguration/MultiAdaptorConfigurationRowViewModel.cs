/*
 * Backs one row of the multi-adaptor configuration grid, tying a data object to the member chosen
 * for each dimension of the parent table's connection. Fixed columns are ordinary properties,
 * several of which read or write through the data object. Per-dimension columns are dynamic
 * members stored in the data dictionary under keys such as X, XCollection, XIsValid and
 * XDisplayItemType, where X is the dimension name. After DataObject is set, Initialise fills the
 * member caches and selections, and ValidateMembers then records a validity flag per dimension.
 * Edits arriving through TrySetMember write the chosen member's path back to the data object and
 * mark the row unvalidated and the document dirty.
 */
using Common;
using Common.Enums;
using Common.Extensions;
using Common.Interfaces;
using Data;
using Data.Enums;
using DataAdaptors.Common.Properties;
using CommonServiceLocator;
using Unity;
using OneStream.SingleDataAdaptorConfiguration;
using OneStream.Services;
using OneStream.Models;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace OneStream.MultiDataAdaptorConfiguration
{
    public sealed class MultiAdaptorConfigurationRowViewModel : DynamicObject, IDynamicAccess, IProcessableRow, INotifyPropertyChanged
    {
        private readonly IDataService _dataService;
        private readonly IMappingService _mappingService;
        private readonly MultiAdaptorTableViewModel _parent;
        private readonly IMemberResolvingService _memberResolvingService;

        private string _containerName;
        private IGenericDataObject _dataObject;
        private string _elementName;
        private DataType _dataType;
        private string _taxonomyId;
        private string _lastReadEnumValue;
        private bool _lastReadValueValid;

        /// <summary>
        /// Holds the dynamic columns. GetDynamicMemberNames lists exactly its keys, and the indexer
        /// returns null for a missing key instead of throwing.
        /// </summary>
        private readonly IDictionary<string, object> data;

        public MultiAdaptorConfigurationRowViewModel(MultiAdaptorTableViewModel parent)
        {
            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _parent = parent;
            container.Resolve<IValidationService>();
            _dataService = container.Resolve<IDataService>();
            _mappingService = container.Resolve<IMappingService>();
            _memberResolvingService = container.Resolve<IMemberResolvingService>();

            // DataObject is still null here, so this only raises PropertyChanged; the status
            // itself lives on the data object.
            Status = DataAdaptorStatus.Unvalidated;

            data = new Dictionary<string, object>();
        }

        public string AnchorId => Anchor.Id;

        public string ContainerName
        {
            get => _containerName;
            set => SetValue(ref _containerName, value);
        }

        public IGenericDataObject DataObject
        {
            get => _dataObject;
            // The handler is detached from the old object before the swap, so a replaced object no
            // longer pushes SourceValue or LastReadValueFormatted changes into this row.
            set
            {
                if (_dataObject != null)
                    _dataObject.PropertyChanged -= OnDataObjectPropertyChanged;
                _dataObject = value;
                if (_dataObject != null)
                    _dataObject.PropertyChanged += OnDataObjectPropertyChanged;
                OnPropertyChanged();
            }
        }

        public string ElementName
        {
            get => _elementName;
            set => SetValue(ref _elementName, value);
        }

        public DataType DataType
        {
            get => _dataType;
            set => SetValue(ref _dataType, value);
        }

        public string TaxonomyId
        {
            get => _taxonomyId;
            set => SetValue(ref _taxonomyId, value);
        }

        public ITagAnchor Anchor { get; set; }

        public string AnchorIndex { get; set; }

        public string TablePosition { get; set; }
        
        /// <summary>
        /// Non-DPM documents show a resource-formatted label built from AnchorIndex; DPM documents,
        /// or a row without a parent, show TablePosition as given.
        /// </summary>
        public string Position => _parent != null && !_parent.Document.IsDPMDocument ? string.Format(Resources.MultiAdaptorRowViewModelPositonLabel, AnchorIndex) : TablePosition;
        
        public string ConnectionId
        {
            get => DataObject == null ? string.Empty : DataAdaptors.Common.GenericDataConnection.GenericDataConnection.GetConnectionId(DataObject);
            // The status reset and the dirty-document event fire only when the id actually
            // changes; the id is written to the data object and PropertyChanged is raised in
            // either case.
            set
            {
                if (DataAdaptors.Common.GenericDataConnection.GenericDataConnection.GetConnectionId(DataObject) != value)
                {
                    Status = DataAdaptorStatus.Unvalidated;
                    _parent.RaiseSetIsDirtyDocumentEvent();
                }
                DataAdaptors.Common.GenericDataConnection.GenericDataConnection.SetConnectionId(DataObject, value);
                OnPropertyChanged();
            }
        }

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
                    DataObject.AdaptorLastReadValue = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(LastReadValueFormatted));
            }
        }

        /// <summary>
        /// In DPM documents, Text and Date rows show LastReadEnumValue in place of LastReadValue. A
        /// valid value is passed through the document's format culture; an invalid one is shown
        /// raw, as stored.
        /// </summary>
        public string LastReadValueFormatted
        {
            get
            {
                if (LastReadValueValid)
                {
                    if (_parent.Document.IsDPMDocument && (DataType == DataType.Text || DataType == DataType.Date))
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue);
                    else
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue);
                }
                else
                {
                    if (_parent.Document.IsDPMDocument && (DataType == DataType.Text || DataType == DataType.Date))
                        return LastReadEnumValue;
                    else
                        return LastReadValue;
                }
            }
        }

        /// <summary>
        /// Follows the same DPM Text/Date rule as LastReadValueFormatted but reads the data
        /// object's FormattedDisplayValue instead of Value; both branches are culture-formatted.
        /// </summary>
        public string SourceValue
        {
            get
            {
                if (_parent.Document.IsDPMDocument && (DataType == DataType.Date || DataType == DataType.Text))
                    return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue);
                else
                    return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value);
            }
        }

        /// <summary>
        /// Stored on the data object, so it reads Unvalidated whenever no data object is set, and
        /// setting it then changes nothing but still raises PropertyChanged.
        /// </summary>
        public DataAdaptorStatus Status
        {
            get => DataObject?.AdaptorStatus ?? DataAdaptorStatus.Unvalidated;
            set
            {
                if (DataObject != null)
                    DataObject.AdaptorStatus = value;
                OnPropertyChanged();
            }
        }

        public bool LastReadValueValid
        {
            get => _lastReadValueValid;
            set => SetValue(ref _lastReadValueValid, value);
        }

        internal bool IsLoading { get; set; }

        /// <summary>
        /// One-shot flag: it lets a single null assignment into TrySetMember, which swaps the null
        /// for the default member. The flag is cleared by the next non-fixed assignment that passes
        /// the null check.
        /// </summary>
        public bool ResetToMappedValue {get; set;}
        
        public override IEnumerable<string> GetDynamicMemberNames() => data.Keys;

        /// <summary>
        /// Names with a backing property are routed to it. Every other name falls through to the
        /// indexer, so an unknown column reads as null and the lookup always reports success.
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
                default:
                    result = this[binder.Name];
                    break;
            }
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            switch (binder.Name)
            {
                case "Status":
                    Status = (DataAdaptorStatus)value;
                    break;
                case "ContainerName":
                    ContainerName = value as string;
                    break;
                default:
                    // A null value is dropped unless ResetToMappedValue is set; in that case it
                    // stands for a revert to the dimension's default member.
                    if (value != null || ResetToMappedValue)
                    {
                        ResetToMappedValue = false;
                        // Keys carrying these suffixes are bookkeeping entries and are only
                        // stored. Any other name is treated as a dimension whose value is a
                        // MemberViewModel.
                        if (!binder.Name.Contains("Collection") && !binder.Name.Contains("DisplayItemType") && !binder.Name.Contains("DisplayText") && !binder.Name.Contains("IsValid"))
                        {
                            if (value == null)
                            {
                                // The default depends on the kind of dimension: a mapped one gets
                                // the member built from the data object's mapping, a POV one gets
                                // the connection's default path, and any other kind gets null.
                                OneStreamDimension dimension = OneStreamDimension.ByName(binder.Name);
                                value = GetDefaultMember(dimension);
                            }

                            Status = DataAdaptorStatus.Unvalidated;
                            _parent.RaiseSetIsDirtyDocumentEvent();

                            var member = (MemberViewModel)value;
                            // Writes the chosen member's path into the data object through the
                            // dimension, so the data object itself carries the selection, not only
                            // this row's dictionary.
                            member.Dimension.Set(DataObject, member.Path);
                        }

                        // Storing through the indexer raises PropertyChanged for the key and its
                        // DisplayText key, and only when the value changed.
                        this[binder.Name] = value;

                        if (binder.Name.Contains("DisplayItemType"))
                        {
                            var itemType = (MemberSelectorDisplayItemType)this[binder.Name];
                            // Strips the suffix to find the matching cache. "FooDisplayItemType"
                            // is 18 characters; removing the 15 of "DisplayItemType" leaves "Foo",
                            // so the cache is read from "FooCollection" and every member in it
                            // gets the new display type.
                            var memberCacheName = binder.Name.Substring(0, binder.Name.Length - "DisplayItemType".Length);
                            var cache = (OneStreamMemberCache)this[$"{memberCacheName}Collection"];
                            foreach (MemberViewModel member in cache)
                                member.CustomDisplayItemsType = itemType;
                        }
                    }

                    break;
            }
            return true;
        }

        public object this[string columnName]
        {
            get
            {
                if (data.ContainsKey(columnName))
                    return data[columnName];
                else return null;
            }
            set
            {
                // A new key or a changed value raises PropertyChanged for both the column and its
                // DisplayText companion; setting an equal value raises nothing.
                if (!data.ContainsKey(columnName))
                {
                    data.Add(columnName, value);
                    OnPropertyChanged(columnName);
                    OnPropertyChanged(columnName + "DisplayText");
                }
                else if (!object.Equals(data[columnName], value))
                {
                    data[columnName] = value;
                    OnPropertyChanged(columnName);
                    OnPropertyChanged(columnName + "DisplayText");
                }
            }
        }

        /// <summary>
        /// Returns at once when there is no data object. Caches are built first for every dimension
        /// the connection has, because the three selection passes below read them back by key.
        /// Explicit dimensions take only what the data object resolves to, possibly null, while
        /// mapped and POV dimensions fall back to the mapping member and the connection default.
        /// Writes go straight to data, so no PropertyChanged is raised.
        /// </summary>
        public void Initialise()
        {
            if (DataObject == null)
                return;

            OneStreamDataConnection connection = _parent.Connection;

            foreach (OneStreamDimension dimension in connection.GetDimensions())
                data[dimension.Name + "Collection"] = _memberResolvingService.GetHierarchy(connection, dimension);

            foreach (OneStreamDimension dimension in OneStreamDimension.ExplicitDimensions.Where(connection.HasDimension))
            {
                var explicitCache = (OneStreamMemberCache)data[dimension.Name + "Collection"];
                data[dimension.Name] = _memberResolvingService.TryGetMember(explicitCache, DataObject, dimension);
            }

            foreach (MappedOneStreamDimension dimension in OneStreamDimension.MappedDimensions.Where(connection.HasDimension))
            {
                var mappingCache = (OneStreamMemberCache)data[dimension.Name + "Collection"];
                data[dimension.Name] = _memberResolvingService.TryGetMember(mappingCache, DataObject, dimension) ?? GetDataObjectMappingMember(dimension);
            }
            foreach (PovOneStreamDimension dimension in OneStreamDimension.PovDimensions.Where(connection.HasDimension))
            {
                var povCache = (OneStreamMemberCache)data[dimension.Name + "Collection"];
                data[dimension.Name] = _memberResolvingService.TryGetMember(povCache, DataObject, dimension) ?? GetConnectionDefaultMember(dimension);
            }
        }

        /// <summary>
        /// True when there are no IsValid entries at all, for example before ValidateMembers has
        /// run, because All is true on an empty sequence.
        /// </summary>
        public bool AreAllDimensionValid() => data.Where(item => item.Key.Contains("IsValid")).All(item => (bool)item.Value);

        public void SetAllDimensionsSelectedMembersInvalid()
        {
            // Writes go straight to data, so bound cells get no change notification for these
            // flags.
            foreach (var item in data.Where(item => item.Key.Contains("IsValid")).ToReadOnly())
                data[item.Key] = false;
        }

        /// <summary>
        /// Dimensions the connection lacks count as valid. For the others, a member must be
        /// selected and the label of its path must be found in that dimension's cache by display
        /// label. This reads the entries Initialise wrote, so Initialise must run first.
        /// </summary>
        public void ValidateMembers()
        {
            foreach (OneStreamDimension dimension in OneStreamDimension.All)
            {
                if (!_parent.Connection.HasDimension(dimension))
                {
                    data[$"{dimension}IsValid"] = true;
                    continue;
                }

                var cache = (OneStreamMemberCache)data[$"{dimension}Collection"];
                MemberViewModel member = (MemberViewModel)data[dimension.Name];
                data[$"{dimension}IsValid"] = member != null && cache.TryGetByDisplayLabel(OneStreamDimension.GetLabel(member.Path)) != null;
            }
        }

        /// <summary>
        /// False both for a name that isn't a dimension and for a dimension the parent connection
        /// lacks.
        /// </summary>
        public bool HasDimension(string name) => OneStreamDimension.TryByName(name).Match(out OneStreamDimension dimension) && _parent.Connection.HasDimension(dimension);

        /// <summary>
        /// A missing flag counts as invalid, so a row not yet validated reports every dimension as
        /// invalid.
        /// </summary>
        public bool IsDimensionValid(string name) => data.TryGetValue($"{name}IsValid", out object value) && Convert.ToBoolean(value);

        private MemberViewModel GetDefaultMember(OneStreamDimension dimension)
        {
            switch (dimension)
            {
                case MappedOneStreamDimension mappedDimension:
                    return GetDataObjectMappingMember(mappedDimension);
                case PovOneStreamDimension povDimension:
                    return GetConnectionDefaultMember(povDimension);
            }

            return null;
        }

        private MemberViewModel GetDataObjectMappingMember(MappedOneStreamDimension dimension) => MemberViewModel.CreateDataObjectMappingMember(dimension, TryGetMappingValue(dimension));

        private MemberViewModel GetConnectionDefaultMember(PovOneStreamDimension dimension) => MemberViewModel.CreateConnectionDefaultMember(dimension, dimension.GetPath(_parent.Connection));
        
        /// <summary>
        /// Asks the mapping service for the value of the dimension's mapping, evaluated against
        /// this row's data object, connection and document.
        /// </summary>
        private MappedValue TryGetMappingValue(MappedOneStreamDimension dimension) => _mappingService.GetMappedValue(dimension.Mapping, DataObject, _parent.Connection, _parent.Document);

        internal void ClearDynamicProperties()
        {
            data?.Clear();
        }
        
        /// <summary>
        /// Relays the two data-object properties that the grid shows in derived form, so
        /// SourceValue and LastReadValueFormatted refresh when the underlying values change.
        /// </summary>
        private void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IGenericDataObject.Value))
                OnPropertyChanged(nameof(SourceValue));
            if (e.PropertyName == nameof(IGenericDataObject.AdaptorLastReadValue))
                OnPropertyChanged(nameof(LastReadValueFormatted));
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return SetValue(ref field, value, null, propertyName);
        }

        /// <summary>
        /// Returns false and raises nothing when the value is equal. Otherwise it stores the value,
        /// runs the optional callback, then notifies, so the callback sees the new value.
        /// </summary>
        private bool SetValue<T>(ref T field, T value, Action callback, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return false;

            field = value;

            callback?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion

    }
}
