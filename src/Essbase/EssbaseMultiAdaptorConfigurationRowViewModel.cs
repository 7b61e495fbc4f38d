/*
 * Represents one row in a table of Essbase data adaptors. It combines fixed properties, read from
 * a shared data object, with per-dimension columns held in a string-keyed dictionary and reached
 * through DynamicObject member access. The parent table supplies the connection, the document and
 * the dirty-document event, and the data object supplies configuration, status and values.
 * Initialise builds the dimension columns from the configuration, TrySetMember writes user
 * selections back into it, and the validation helpers later recompute the "IsValid" companion
 * entries. Each dimension column key has companion entries formed by appending "Collection",
 * "DisplayText", "IsValid" and "DisplayItemType".
 */
using EnsureThat;
using GalaSoft.MvvmLight.CommandWpf;
using Kent.Boogaart.HelperTrinity.Extensions;
using CommonServiceLocator;
using Unity;
using Prism.Commands;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using static Essbase.Enums;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Contracts.Mapping;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Interfaces;

namespace Essbase
{
	/// <summary>
	/// Deriving from DynamicObject lets bindings to column names that are not real properties reach
	/// TryGetMember and TrySetMember, which route them to the data dictionary.
	/// </summary>
	public class EssbaseMultiAdaptorConfigurationRowViewModel : DynamicObject, IDynamicAccess, IProcessableRow, INotifyPropertyChanged
	{
        private IUnityContainer _container;
		private readonly EssbaseMultiAdaptorTableViewModel _parent;
		private IDataService _dataService;
	    private IMappingService _mappingService;
        private string _containerName;
        private IGenericDataObject _dataObject;
		private string _elementName;
		private DataType _dataType;
		private string _taxonomyId;
        private string _lastReadEnumValue;
        /// <summary>
        /// Backing store for the dynamic columns. Initialise and the refresh and validation helpers
        /// write to it directly and raise no change notifications, while writes through the indexer
        /// do raise them.
        /// </summary>
        private readonly IDictionary<string, object> data;

        #region Properties

        /// <summary>
        /// Reads through Anchor, so Anchor must be assigned before this is read.
        /// </summary>
        public string AnchorId
		{
			get { return Anchor.Id; }
		}

		public string ContainerName
		{
			get { return _containerName; }
			set
			{
				_containerName = value;
				OnPropertyChanged("ContainerName");
			}
		}

		public IGenericDataObject DataObject
		{
			get { return _dataObject; }
            set
			{
				// Unsubscribing from the previous object stops a replaced object from still
				// raising SourceValue and LastReadValueFormatted changes on this row.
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

		public string ElementName
		{
			get { return _elementName; }
			set
			{
				_elementName = value;
				OnPropertyChanged("ElementName");
			}
		}


		public DataType DataType
		{
			get { return _dataType; }
			set { _dataType = value; OnPropertyChanged("DataType"); }
		}


		public string TaxonomyId
		{
			get { return _taxonomyId; }
			set {											
				_taxonomyId = value;
				OnPropertyChanged("TaxonomyId");
			}
		}

		public ITagAnchor Anchor { get; set; }

		public string AnchorIndex { get; set; }

		public string TablePosition { get; set; }

		public string Position
		{
			get
			{
                string position = string.Empty;

                // Non-DPM documents show the localized position label followed by AnchorIndex. DPM
                // documents, or a row without a parent, show TablePosition unchanged.
                if (_parent != null && _parent.Document.IsDPMDocument == false)
				{
                    position = string.Format("{0} {1}", Properties.Resources.EssbaseMultiAdaptorRowViewModelPositonLabel, AnchorIndex);
                }
                else
                {
                    position = TablePosition;
                }
		    
                return position;
			}
		}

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
            set
            {
                // Only a real change marks the row unvalidated and the document dirty. Assigning
                // the same id just stores it again and re-raises ConnectionId.
                if (DataObject.Configuration["ConnectionId"] != value)
				{
					// when connection changes the data need to be re-read
				    Status = DataAdaptorStatus.Unvalidated;

					_parent.RaiseSetIsDirtyDocumentEvent();
				}

                DataObject.Configuration["ConnectionId"] = value;
                OnPropertyChanged("ConnectionId");
            }
        }

		public string LastReadEnumValue
		{
			get { return _lastReadEnumValue; }
			set
			{
				_lastReadEnumValue = value;
			    OnPropertyChanged("LastReadEnumValue");
			}
		}

		public string LastReadValue
		{
			// The getter reads the data object directly, so DataObject must be set. The setter
			// skips the store when it is null but still raises both notifications.
			get { return DataObject.AdaptorLastReadValue; }
			set
			{
			    if (DataObject != null)
			    {
                    DataObject.AdaptorLastReadValue = value;
			    }

			    OnPropertyChanged("LastReadValue");
			    // LastReadValueFormatted is derived from this value, so its notification is raised
			    // too.
			    OnPropertyChanged("LastReadValueFormatted");
            }
        }
        

		public string LastReadValueFormatted
        {
            get
            {
                // A valid read is formatted with the document's FormatCulture through the data
                // service. For DPM documents, Enumeration and QName types format LastReadEnumValue
                // instead of LastReadValue.
                if (LastReadValueValid)
                {
                    if (_parent.Document.IsDPMDocument)
                    {
                        if(DataType == DataType.Enumeration || DataType == DataType.QName)
                            return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue);
                    }
                    return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue);
                }
                else
                {
                    // An invalid read is shown raw, with the same DPM Enumeration and QName choice
                    // but no culture formatting.
                    string result = string.Empty;
                    if (_parent.Document.IsDPMDocument)
                    {                       
                        if (DataType == DataType.Enumeration || DataType == DataType.QName)
                            result = LastReadEnumValue;
                        else
                            result = LastReadValue;
                    }
                     else
                     {
                        result = LastReadValue;
                     }
            

                    return result;
                  
                }
                                               
            }
        }


		public string SourceValue
        {
            get
            {
                // DPM Enumeration and QName values are formatted from FormattedDisplayValue; every
                // other case formats the raw Value.
                if (_parent.Document.IsDPMDocument)
                {
                    if (DataType == DataType.QName || DataType == DataType.Enumeration)
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue);
                }

                return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value);
            }
        }

		public DataAdaptorStatus Status
		{
			get
			{
                // Without a data object the row reports Unvalidated, and the setter only raises
                // the notification.
                if (DataObject != null)
				{
					return DataObject.AdaptorStatus;
                }

                return DataAdaptorStatus.Unvalidated;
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
            get { return _lastReadValueValid; }
            set
			{
				_lastReadValueValid = value;
				OnPropertyChanged("LastReadValueValid");
			}
        }


        internal bool IsLoading { get; set; }

		/// <summary>
		/// This propery is used when converting configuration file
		/// since before converting it needs to reset to the current value of the mapping file and we dont want to change the value in Datanet configuration
		/// i.e we want to use the value from config but we need to use it from mapping file
		/// </summary>
		public bool ResetToMappedValue { get; set; }

	    /// <summary>
	    /// Lists only dictionary keys, so the fixed properties served by TryGetMember do not appear
	    /// as dynamic members.
	    /// </summary>
	    public override IEnumerable<string> GetDynamicMemberNames()
	    {
            return data.Keys;
	    }

	    public override bool TryGetMember(GetMemberBinder binder, out object result)
	    {
	        // Five names map to real properties and anything else reads the dictionary, giving
	        // null for unknown keys. The method always returns true, so a read never fails.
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
	                // Status arrives as an object and is matched by its string form against every
	                // DataAdaptorStatus value. First throws if nothing matches.
	                Status = EnumHelper.AsList<DataAdaptorStatus>()
                        .Where(en => en.ToString() == value.ToString())
				        .First();
	                break;
	            case "ContainerName":
	                ContainerName = value as string;
	                break;
                default:
                    // in fluenteassy validation, null value is needed for the optional
                    if (value != null || ResetToMappedValue)
                    {
                        if (value == null)
                        {
                            // During a reset, a null is replaced by the item that the mapping
                            // resolves for this dimension, if there is one.
                            var mappedItem = GetMappedMemberItem(binder.Name);
                            if (mappedItem != null)
                            {
                                value = mappedItem;
                                this[binder.Name] = value;
                            }
                        }
                        else
                        {
                            this[binder.Name] = value;
                        }

                        // ResetToMappedValue applies to a single assignment and is cleared after
                        // each write that gets this far.
                        ResetToMappedValue = false;

                        // Companion entries are excluded here. Only a real dimension selection
                        // marks the row unvalidated, dirties the document and updates the
                        // configuration.
                        if (!binder.Name.Contains("Collection") && !binder.Name.Contains("DisplayItemType") && !binder.Name.Contains("DisplayText") && !binder.Name.Contains("IsValid"))
                        {
                            Status = DataAdaptorStatus.Unvalidated;
                            _parent.RaiseSetIsDirtyDocumentEvent();

                            var key = binder.Name;
                            // Dropping the five-character path suffix gives the dimension part of
                            // the key, so for example "X_Path" becomes "X" and the label key is
                            // "X_Label".
                            var pathToLabelKeySubString = key.Substring(0, key.Length - 5);
                            var labelKey = pathToLabelKeySubString + "_Label";

                            if (DataObject.Configuration.ContainsKey(key) == false)
                            {
                                DataObject.Configuration.Add(key, string.Empty);
                            }

                            if (DataObject.Configuration.ContainsKey(labelKey) == false)
                            {
                                DataObject.Configuration.Add(labelKey, string.Empty);
                            }

                            // when the value is selected from the dropdown list
                            var customMemberItem = value as CustomMemberItem;
                            if (customMemberItem != null)
                            {
                                var displayItemsTypeKey = key + "DisplayItemType";
                                // If the chosen item's display type differs from the column's
                                // current one, every item in the dropdown collection is switched
                                // to it, and so is the column's DisplayItemType entry.
                                var currentDisplayType = (EssbaseMemberSelectorControlDisplayItemsTypeEnum)this[displayItemsTypeKey];

                                if (customMemberItem.CustomDisplayItemsType != currentDisplayType)
                                {
                                    foreach (var item in (IReadOnlyCollection<CustomMemberItem>)this[key + "Collection"])
                                    {
                                        item.CustomDisplayItemsType = customMemberItem.CustomDisplayItemsType;
                                    }

                                    this[displayItemsTypeKey] = customMemberItem.CustomDisplayItemsType;
                                }

                                // Mapped member items store an empty path and label. Only a
                                // concrete, non-mapped selection writes its hierarchy path and
                                // display label into the configuration.
                                var path = customMemberItem.MemberInfo.IsMappedMemberItem ? string.Empty : customMemberItem.Path;
                                var label = customMemberItem.MemberInfo.IsMappedMemberItem ? string.Empty : customMemberItem.MemberInfo.DisplayLabel;
                                var labelKeySubString = key.Substring(0, key.Length - 5);
                                DataObject.Configuration[labelKeySubString + "_Label"] = label;
                                DataObject.Configuration[key] = path; 
                                // Writing DisplayText through the indexer raises its change
                                // notifications.
                                this[key + "DisplayText"] = customMemberItem.DisplayText;                                
                            }
                            else 
                            {
                                // A plain string is treated as a static dimension member. The
                                // connection's ValidateMember turns it into a member path, and the
                                // label derived from that path is stored alongside it.
                                var dimensionUniqName = _parent.Connection.DimensionMappings.GetUniqueName(pathToLabelKeySubString);
                                var memberPath = GetStaticDimensionMemberPath(dimensionUniqName, value as string);                                

                                if (!string.IsNullOrEmpty(memberPath))
                                {
                                    DataObject.Configuration[key] = memberPath;
                                    DataObject.Configuration[labelKey] = EssbaseHelper.GetLabelFromPathForStaticMember(memberPath);
                                }
                                else
                                {
                                    //should not hit this condition
                                    DataObject.Configuration[key] = value as string;
                                    DataObject.Configuration[labelKey] = value as string;
                                }
                            }
                        }

                        // Setting a DisplayItemType column pushes the new type to the selected
                        // item and to every dropdown item, then refreshes DisplayText. Removing
                        // the 15-character "DisplayItemType" suffix from the name gives the member
                        // column.
                        if (binder.Name.Contains("DisplayItemType"))
                        {
                            var dt = (EssbaseMemberSelectorControlDisplayItemsTypeEnum)this[binder.Name];
                            var propName = binder.Name.Substring(0, binder.Name.Length - 15);
                            var cmi = (CustomMemberItem)this[propName];
                            if (cmi != null)
                                cmi.CustomDisplayItemsType = dt;
                            foreach (var item in (IReadOnlyCollection<CustomMemberItem>)this[propName + "Collection"])
                            {
                                item.CustomDisplayItemsType = dt;
                            }
                            this[propName + "DisplayText"] = cmi == null ? string.Empty : cmi.DisplayText;
                        }
                    }
                    else
                    {
                        var propName = binder.Name;
                        OnPropertyChanged(propName);
                    }
                    break;
            }
           
            // Always reports success, including on the path that only raises a notification.
            return true;
	    }

	    private CustomMemberItem GetMappedMemberItem(string configKeyPath)
		{
            CustomMemberItem memberItem = null;

            // Derives the dimension from the config key the same way TrySetMember does. Returns
            // the mapped item for the dimension's type, or null when the dimension is not cached
            // or has no type.
            var dimensionConfigKey = configKeyPath.Substring(0, configKeyPath.Length - 5); 
            var dimensionUniqName = _parent.Connection.DimensionMappings.GetUniqueName(dimensionConfigKey);
            var dimension = _parent.Connection.DimensionsCache.TryGetByUniqueName(dimensionUniqName);
            if(dimension != null)
            {
                if(dimension.DimensionType != null)
                    return GetMappedItem(dimension.DimensionType.Value);
            }

            return memberItem;
		}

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
			// Adding or changing an entry raises notifications for both the column and its
			// DisplayText companion. Values are compared with object inequality, which is by
			// reference, so a boxed value stored again still counts as a change.
			set
			{
                if (!data.ContainsKey(columnName))
                {
                    data.Add(columnName, value);

                    OnPropertyChanged(columnName);
                    OnPropertyChanged(string.Format("{0}DisplayText", columnName));
                }
                else if (data[columnName] != value)
                {
                    data[columnName] = value;

                    OnPropertyChanged(columnName);
                    OnPropertyChanged(string.Format("{0}DisplayText", columnName));
                }
            }
		}

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Constructors
        public EssbaseMultiAdaptorConfigurationRowViewModel(EssbaseMultiAdaptorTableViewModel parent)
        {
            // Services are resolved from the Unity container obtained through the service locator,
            // so the container must be registered before any row is constructed.
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _parent = parent;
            var validationService = _container.Resolve<IValidationService>();
            _dataService = _container.Resolve<IDataService>();
	        _mappingService = _container.Resolve<IMappingService>();
			// DataObject is still null here, so this only raises the Status notification.
			Status = DataAdaptorStatus.Unvalidated;

            data = new Dictionary<string, object>();
        }
	    #endregion

        public void Initialise()
	    {
            // Does nothing when there is no data object or when the connection's configuration
            // fingerprint does not match, so the dictionary stays as it was.
            if (DataObject != null)
            {
                var connection = _parent.Connection;

                if (connection.DoesConfigFingerPrintMatched(connection.FingerPrint))
                {
                    foreach (var dimension in connection.DimensionsCache)
                {
                        // isInitialised records that this dimension had no path entry in the
                        // configuration, so a default selection is chosen for it below.
                        var isInitialised = false;
                        var key = EssbaseHelper.GetConfigKeyForPath(dimension.CustomDimension.Dimension.UniqueName, connection.DimensionMappings);
                        var labelKey = EssbaseHelper.GetConfigKeyForLabel(dimension.CustomDimension.UniqueName, connection.DimensionMappings);
                        if (DataObject.Configuration.ContainsKey(key) == false)
                        {
                            DataObject.Configuration.Add(key, string.Empty);
                            isInitialised = true;
                        }

                        if (DataObject.Configuration.ContainsKey(labelKey) == false)
                        {
                            DataObject.Configuration.Add(labelKey, string.Empty);
                        }
                        
                        // Static dimensions hold a plain label string. Dynamic ones hold a
                        // CustomMemberItem together with its collection, display text, validity
                        // and display type.
                        if (dimension.IsStaticDimension)
                {
                            if (isInitialised)
                        {
                                // If the value does not exists in the Configuatrion then the
                                // default static member needs to be assigned for put back
                                DataObject.Configuration[key] = dimension.DefaultMemberName;
                                DataObject.Configuration[labelKey] = dimension.DefaultMemberName;
                            }

                            // Validity comes from ValidateMember returning a non-empty result for
                            // the stored path. These writes bypass the indexer, so initialisation
                            // raises no change notifications.
                            data[key + "IsValid"] = IsValidStaticDimensionMember(dimension.CustomDimension.Dimension.UniqueName, DataObject.Configuration[key]);

                            data[key] = EssbaseHelper.GetLabelFromPathForStaticMember(DataObject.Configuration[key]);
                        }
                        else
                        {
                            var memberItemCache = dimension.CustomMembers;
                            data[key + "Collection"] = memberItemCache;
                            var isValidMember = true;

                            var valueFromConfig = DataObject.Configuration.ContainsKey(key) == true ? DataObject.Configuration[key] : string.Empty;
                            CustomMemberItem memberItem = null;

                            if (string.IsNullOrEmpty(valueFromConfig) == false)
                            {
                                // The configured path is first resolved against this dimension's
                                // cached hierarchy.
                                memberItem = EssbaseHelper.FindMemberFromHierarchy(dimension, valueFromConfig);
                                if (memberItem == null)
                                {
                                    // In this case path may have been changed.
                                    // We need to find member from label
                                    // Here we set IsValidMember to false so that document does not save unless user reselect the member from the list
                                    // then the IsValidMember is set to true
                                    var labelFromConfig = EssbaseHelper.GetConfigKeyForLabel(dimension.CustomDimension.UniqueName, connection.DimensionMappings);
                                    var valueFromLabel = DataObject.Configuration.ContainsKey(labelFromConfig) == true ? DataObject.Configuration[labelFromConfig] : string.Empty;

                                    if (string.IsNullOrEmpty(valueFromLabel) == false)
                                    {
                                        memberItem = new CustomMemberItem()
                                        {
                                            MemberInfo = new EssbaseMemberInfo()                                            
                                            {
                                                DisplayLabel = valueFromLabel
                                            }
                                        };
                                        isValidMember = false;
                                    }
                                }
                            }
                            else
                            {
                                // With no stored path, the mapped item for the dimension type is
                                // used. For a dimension that is new to the configuration, the
                                // first hierarchy member replaces it, and that member's path and
                                // display text are written back.
                                if(dimension.DimensionType != null)
                                {
                                    memberItem = GetMappedItem(dimension.DimensionType.Value);
            }

                                if (isInitialised)
            {
                                    memberItem = EssbaseHelper.SelectFirstMemberFromHierarchy(memberItemCache);
                                    if(memberItem != null)
                                    {
                                        DataObject.Configuration[key] = memberItem.Path;
                                        DataObject.Configuration[labelKey] = memberItem.DisplayText;
                                    }
                                }
                            }

                            data[key] = memberItem;
                            data[key + "DisplayText"] = memberItem == null ? string.Empty : memberItem.DisplayText;
                            // A column is valid only when an item was found and that item did not
                            // come from the label fallback.
                            data[key + "IsValid"] = (memberItem == null ? false : isValidMember == true ? true : false);
                            // Dynamic columns start out showing both name and alias.
                            data[key + "DisplayItemType"] = EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias;
                        }
                    }
            }
            }
        }

	    private bool IsValidStaticDimensionMember(string dimensionUniqName, string memberPath)
	    {
	        // A non-empty result from ValidateMember counts as valid. GetStaticDimensionMemberPath
	        // uses the same result as the resolved member path.
	        var result = _parent.Connection.ValidateMember(dimensionUniqName, EssbaseHelper.GetQueryBasedPath(memberPath));
	        if (!string.IsNullOrEmpty(result))
	            return true;
	        else
	            return false;
	    }

        private string GetStaticDimensionMemberPath(string dimensionUniqName, string memberPath)
        {
            return _parent.Connection.ValidateMember(dimensionUniqName, EssbaseHelper.GetQueryBasedPath(memberPath));
        }

        /// <summary>
        /// The mapping types a row resolves its mapped members by: the four EssbasePov maps.
        /// </summary>
        public static IReadOnlyList<MappingIdentifierType> AvailableMappingTypes { get; } = new[]
        {
            MappingIdentifierType.EntityIdentifier,
            MappingIdentifierType.PeriodYear,
            MappingIdentifierType.PeriodMonth,
            MappingIdentifierType.UnitValue
        };

	    internal CustomMemberItem GetMappedItem(MappingIdentifierType mappingType)
		{
			// Passes this row's data object, the parent's connection and document, and the mapping
			// service to EssbaseHelper.
			return EssbaseHelper.GetMappedItem(mappingType, DataObject, _parent.Connection, _parent.Document, _mappingService);
		}

        internal bool IsOtherDimensionMemberValid(string dynamicMemberName)
        {
            var isValidPropertyName = string.Format("{0}IsValid", dynamicMemberName);
            // Returns false when the row has no IsValid entry for the member. Otherwise the stored
            // value is parsed through its string form.
            return data.ContainsKey(isValidPropertyName) && bool.Parse(data[isValidPropertyName].ToString());
        }

        internal void RefreshMembersFromTheDataObjectConfiguration()
        {
            var connection = _parent.Connection;

			// Rebuilds only the member and DisplayText entries from the current configuration and
			// leaves the Collection and IsValid entries as they are. It is skipped when the
			// fingerprint does not match, and it raises no notifications.
			if (connection.DoesConfigFingerPrintMatched(connection.FingerPrint))
			{
			    foreach (var dimension in connection.DimensionsCache)
			    {
			        var key = EssbaseHelper.GetConfigKeyForPath(dimension.CustomDimension.Dimension.UniqueName, connection.DimensionMappings);
			        if (dimension.IsStaticDimension)
			        {
			            var valueFromConfig = DataObject.Configuration.ContainsKey(key) == true ? DataObject.Configuration[key] : string.Empty;
			            data[key] = EssbaseHelper.GetLabelFromPathForStaticMember(valueFromConfig);
			        }
			        else
			        {
			            var memberItem = EssbaseHelper.GetMemberFromDataObjectConfig(_parent.Document, DataObject, _mappingService, dimension,
			                connection.DimensionMappings, connection);
			            data[key] = memberItem;
			            data[key + "DisplayText"] = memberItem == null ? string.Empty : memberItem.DisplayText;
			        }
			    }
			}
        }

        internal void SetAllOtherDimensionsSelectedDynamicMembersInvalid()
        {
            // The matching entries are copied first so the dictionary is not changed while the
            // query is enumerating it. Every key containing "IsValid" then becomes false.
            foreach (var item in data.Where(item => item.Key.Contains("IsValid")).ToReadOnly())
            {
                data[item.Key] = false;
            }
        }

        internal void SetAllDimensionsMembersValidOrInvalid()
        {
            var collectionKeys = data.Where(item => item.Key.Contains("Collection")).Select(key => key.Key).ToList();
            foreach(var collectionKey in collectionKeys)
            {
                // Removing the 10-character "Collection" suffix gives the member column whose
                // selected item is checked against that collection.
                var key = collectionKey.Substring(0, collectionKey.Length - 10);
                var memberItem = data[key] as CustomMemberItem;
                var memberItemCache = new CustomMemberItemCache(data[collectionKey] as IEnumerable<CustomMemberItem> ?? Enumerable.Empty<CustomMemberItem>());
                if (memberItem != null)
                {
                    var path = memberItem.Path;
                    // Mapped items are resolved again through the mapping. The refreshed item
                    // replaces the column, and its mapped value, lowercased, becomes the path
                    // searched, so for example "ABC" is looked up as "abc".
                    if (memberItem.MemberInfo.IsMappedMemberItem)
                    {
                        var dimensionConfigKey = key.Substring(0, key.Length - 5);
                        var dimensionUniqName = _parent.Connection.DimensionMappings.GetUniqueName(dimensionConfigKey);
                        var dimension = _parent.Connection.DimensionsCache.TryGetByUniqueName(dimensionUniqName);
                        if (dimension != null)
                        {
                            if (dimension.DimensionType != null)
                            {
                                var mappedItem = GetMappedItem(dimension.DimensionType.Value);
                                if (mappedItem != null)
                                {
                                    this[key] = mappedItem;
                                    memberItem.MemberInfo.DisplayLabel = mappedItem.MemberInfo.DisplayLabel;
                                    path = mappedItem.MappedValue == null ? string.Empty : mappedItem.MappedValue.ToLower();
                                }
                            }
                            this[key + "DisplayText"] = memberItem.DisplayText;
                        }
                    }
                    var selectedItem = EssbaseHelper.FindMemberFromHierarchy(memberItemCache, path);
                    // The column is valid only if the path is found in its own collection. A
                    // column with no selected item is marked invalid.
                    data[key + "IsValid"] = selectedItem != null;
                }
                else
                {
                    data[key + "IsValid"] = false;
                }
            }

            // now check all static dimensions are they still valid or not
            foreach (var  (configKey, dimensionUniqName) in _parent.Connection.GetStaticDimensionMappedKeys())
            {
                // Static dimensions are revalidated from the label stored under the config key
                // plus "_Path".
                var mappingKey = configKey + "_Path";
                var staticMemberName = data[mappingKey] as string;
                data[mappingKey + "IsValid"] = IsValidStaticDimensionMember(dimensionUniqName, staticMemberName);
            }
        }

        internal bool AreAllOtherDimensionMembersValid()
        {
            // True when every IsValid entry is true, and also when there are none, because All
            // returns true on an empty sequence.
            return data.Where(item => item.Key.Contains("IsValid")).All(item => ((bool)item.Value) == true);
        }

        internal void ClearDynamicProperties()
        {
            if (data != null)
            {
                // After clearing, the indexer returns null for every column until Initialise fills
                // the dictionary again.
                data.Clear();
            }
        }

        private void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Relays data object changes to the row properties that are derived from them.
			if (e.PropertyName == "Value")
				OnPropertyChanged("SourceValue");
		
			if (e.PropertyName == "AdaptorLastReadValue")
				OnPropertyChanged("LastReadValueFormatted");
		}
	}
}
