namespace Essbase
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using global::Data;
    using global::Data.Enums;
    using global::Data.Interfaces;
    using DataAdaptors.Common.BaseClasses;
    using DataAdaptors.Common.GenericDataConnection;
    using EnsureThat;
    using Properties;
    using global::Services.Contracts;
    using global::Services.Contracts.CurrentDocument;
    using global::Services.Contracts.Data;
    using global::Services.Contracts.Mapping;
    using global::Services.Contracts.Validation;
    using global::Services.Presentation.Contracts;
    using TaxonomyData;

    /// <summary>
    /// ViewModel for the Essbase DataAdaptor
    /// </summary>
    public class EssbaseDataAdaptorConfigurationViewModel : BaseSingleAdaptorConfigurationViewModel
    {
        /// <summary>
        /// Logger for the class
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(EssbaseDataAdaptorConfigurationViewModel));

        /// <summary>
        /// Mapping service to get mapped items from DPM excel XLL data source.
        /// </summary>
        private readonly IMappingService _mappingService;

        /// <summary>
        /// EssbaseDataConnectionFactory to create connections based on generic connections.
        /// </summary>
        private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;

        /// <summary>
        /// Generic Data Object Factory to create customized data objects.
        /// </summary>
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;

        /// <summary>
        /// Identicates wheather adaptor is in Loading mode and should block reload on settings changes
        /// </summary>
        private bool _isLoadingMode;

        /// <summary>
        /// Local property to hold essbase connects
        /// </summary>
        private EssbaseDataConnection _connectionToPass;

        /// <summary>
        /// Initializes a new instance of the <see cref="EssbaseDataAdaptorConfigurationViewModel" /> class.
        /// </summary>
        /// <param name="documentEditorState">The document editor state to use.</param>
        /// <param name="dataService">The data service to use.</param>
        /// <param name="validationService">The validation service to use.</param>
        /// <param name="currentDocumentService">Service to access current document.</param>
        /// <param name="mappingService">Mapping service to get mapped items from DPM excel XLL data source.</param>
        /// <param name="essbaseDataConnectionFactory">EssbaseDataConnectionFactory to create connections based on generic connections.</param>
        /// <param name="genericDataObjectFactory">GenericDataObjectFactory to create customized data objects.</param>
        public EssbaseDataAdaptorConfigurationViewModel(
            IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IMappingService mappingService,
            IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
            IGenericDataObjectFactory genericDataObjectFactory)
            : base(documentEditorState, dataService, validationService, currentDocumentService)
        {
            // Null dependencies fail here at construction, so later members can use these fields
            // without null checks.
            Ensure.That(() => mappingService).IsNotNull();
            Ensure.That(() => essbaseDataConnectionFactory).IsNotNull();
            Ensure.That(() => genericDataObjectFactory).IsNotNull();

            _mappingService = mappingService;
            _essbaseDataConnectionFactory = essbaseDataConnectionFactory;
            _genericDataObjectFactory = genericDataObjectFactory;
        }

        /// <summary>
        /// Gets the header of the group box on selection of the connection.
        /// </summary>
        /// <value>The header.</value>
        public string OtherDimensionsGroupBoxHeader
        {
            get
            {
                // Header is chosen by whether any default dimensions exist, matching
                // IsVisibleDefaultDimensions.
                return DefaultDimensions != null && DefaultDimensions.Count > 0 ? Resources.EssbaseDataAdaptorConfigurationViewDimensionMappingsGroupboxHeader : Resources.EssbaseDataAdaptorConfigurationViewDimensionMappingsGroupboxHeader2;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [enable point of view groupbox].
        /// </summary>
        /// <value><c>true</c> if [enable point of view groupbox]; otherwise, <c>false</c>.</value>
        public bool EnablePOVGroupbox => SelectedConnection != null;

        /// <summary>
        /// Gets or sets the (new) connection to pass to the DataGrid and other viewmodels.
        /// Changing of existing connection from the control requires the data grid to be refreshed.
        /// </summary>
        /// <value>
        /// The connection to pass.
        /// </value>
        public EssbaseDataConnection ConnectionToPass
        {
            get
            {
                return _connectionToPass;
            }

            set
            {
                _connectionToPass = value;
                OnPropertyChanged(nameof(ConnectionToPass));
            }
        }

        /// <summary>
        /// Gets the Label for the DataObject to be displayed in the View.
        /// </summary>
        public override string DataObjectLabel => AnchorName.StartsWith("Position ") ? Resources.EssbaseDataAdaptorConfigurationViewModelDataObjectLabelDataObjectText : Resources.EssbaseDataAdaptorConfigurationViewModelDataObjectLabelDataObjectNameText;

        /// <summary>
        /// Gets the title to be used for the window.
        /// </summary>
        /// <value>
        /// The title of the dialog.
        /// </value>
        public override string Title
        {
            get { return Resources.EssbaseDataAdaptorConfigurationViewModelTitle; }
        }

        /// <summary>
        /// Gets a value indicating whether [is visible default dimensions].
        /// </summary>
        public Visibility IsVisibleDefaultDimensions => DefaultDimensions != null && DefaultDimensions.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Gets the default dimensions to configure for the selected connection.
        /// </summary>
        /// <value>
        /// The default dimensions configuration.
        /// </value>
        public ObservableCollection<EssbaseDataAdaptorConfigurationRowViewModel> DefaultDimensions { get; } = new ObservableCollection<EssbaseDataAdaptorConfigurationRowViewModel>();

        /// <summary>
        /// Gets the other dimensions to configure for the selected connection.
        /// </summary>
        /// <value>
        /// The other dimensions configuration.
        /// </value>
        public ObservableCollection<EssbaseDataAdaptorConfigurationRowViewModel> OtherDimensions { get; } = new ObservableCollection<EssbaseDataAdaptorConfigurationRowViewModel>();

        /// <summary>
        /// Called when the save button is clicked
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void ExecuteSaveCommand(object parameter)
        {
            // The adaptor type is set even when no connection is selected. In that case the dialog
            // closes without assigning any configuration or values.
            DataObject.AdaptorType = typeof(EssbaseDataAdaptor).FullName;
            if (SelectedConnection != null)
            {
                AssignConfiguration(DataObject);

                if (Document.IsDPMDocument)
                {
                    // For DPM enum types the stored last read value is the enum label, not the
                    // underlying value.
                    if (DataType == DataType.Enumeration || DataType == DataType.QName)
                    {
                        DataObject.AdaptorLastReadValue = DataAdaptorFetchedEnumValue;
                    }
                    else
                    {
                        DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
                    }
                }
                else
                {
                    DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
                }

                // Update Last Value from Adaptor when Sending to Datapoint Modeller
                if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
                {
                    DataObject.Value = DataAdaptorFetchedValue;
                    DataObject.RoundingAdjustment = 0;
                }

                this.OnPropertyChanged("DataObject"); // notify the datagrid that has a handle of this DataObject
            }

            this.RaiseRequestClose(true);
        }

        /// <summary>
        /// Determines whether this instance can show dialog.
        /// </summary>
        /// <returns>
        /// True  can show dialog
        /// </returns>
        public override bool CanShowDialog()
        {
            var canShowDialog = true;
            if (SelectedConnection != null)
            {
                // With a connection selected, the dialog opens only if its Essbase session is
                // already open. With no connection selected it always opens.
                canShowDialog = ConnectionToPass != null && ConnectionToPass.ConnectionState == Enums.EssbaseConnectionState.ConnectionOpen;
            }

            return canShowDialog;
        }

        /// <summary>
        /// Gets the no single edit available message.
        /// </summary>
        /// <returns>No single edit available message</returns>
        public override string GetNoSingleEditAvailableMessage()
        {
            // Assumes SelectedConnection is not null; with no connection it throws.
            return string.Format(Resources.EssbaseDataAdaptorConfigurationViewModelCannotDisplayMessage, SelectedConnection.Name);
        }

        /// <summary>
        /// Gets the cell data.
        /// </summary>
        internal void GetCellData()
        {
            // Do not execute while loading. Just on demand after that.
            if (_isLoadingMode)
            {
                return;
            }

            try
            {
                DataAdaptorFetchedValue = string.Empty;
                IsDataAdaptorFetchedValueValid = false;

                // The configuration is applied to a clone so that probing a value never changes
                // DataObject's saved configuration. DataObject itself changes only through
                // AdaptorLastReadValue below.
                var clonedDataObject = _genericDataObjectFactory.Clone(DataObject);
                AssignConfiguration(clonedDataObject);

                // We cannot pass the configured configuration object to the method below. Some mapping configuration keys must be removed.
                // Therefore, create a new configuration object and map that one.
                var adaptor = (EssbaseDataAdaptor)DataService.GetAdaptor(clonedDataObject.AdaptorType);
                // The adaptor produces a mapped data object from the clone, and that result, not
                // the clone, is what gets queried.
                clonedDataObject = adaptor.GetMappedValueDataObject(clonedDataObject, Document, ConnectionToPass);

                // Open the session (if needed, otherwise just return out) before calling get cell data
                ConnectionToPass.TryOpenSessionIfNeeded(ConnectionToPass.Configuration["URL"], ConnectionToPass.LoginInfo.Password);

                var dataValue = ConnectionToPass.GetCellData(clonedDataObject);
                var fetchedValue = dataValue.Value;

                // For non-DPM monetary values an empty cell is treated as zero, so "" becomes "0"
                // and can pass validation.
                if (!Document.IsDPMDocument && DataType == DataType.Numeric && string.IsNullOrEmpty(fetchedValue))
                {
                    fetchedValue = "0";
                }

                if (Document.IsDPMDocument)
                {
                    if (DataType == DataType.Enumeration || DataType == DataType.QName)
                    {
                        var enumMemberByValue = GetEnumMember(fetchedValue);
                        // When no member matches, the raw fetched text is used as both the label
                        // and the value.
                        if (enumMemberByValue?.Value != null)
                        {
                            DataAdaptorFetchedEnumValue = enumMemberByValue.Label;
                            DataAdaptorFetchedValue = enumMemberByValue.Value;
                        }
                        else
                        {
                            DataAdaptorFetchedEnumValue = fetchedValue;
                            DataAdaptorFetchedValue = fetchedValue;
                        }
                    }
                    else
                    {
                        DataAdaptorFetchedValue = fetchedValue;
                    }
                }
                else
                {
                    DataAdaptorFetchedValue = fetchedValue;
                }

                ValidateResult();

                if (IsDataAdaptorFetchedValueValid)
                {
                    // Only a validated value is recorded as the last read value. An invalid fetch
                    // leaves the previous one in place.
                    DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
                }
            }
            catch
            {
                IsDataAdaptorFetchedValueValid = false;
                DataAdaptorFetchedValue = string.Empty;
            }
        }

        /// <summary>
        /// Gets mapped item.
        /// </summary>
        /// <param name="mappingType">type of mapping</param>
        /// <returns>Mapping item.</returns>
        internal CustomMemberItem GetMappedItem(MappingIdentifierType mappingType)
        {
            return EssbaseHelper.GetMappedItem(mappingType, DataObject, ConnectionToPass, Document, _mappingService);
        }

        /// <summary>
        /// Finds the enum member by label.
        /// </summary>
        /// <param name="enumValueFetchedFromExcel">The enum value fetched from excel.</param>
        /// <returns>The Enum Member</returns>
        /// <remarks>
        /// Clone of private EssbaseAdaptor.GetEnumMember.
        /// </remarks>
        private EnumMember GetEnumMember(string enumValueFetchedFromExcel)
        {
            if (DataObject != null && !string.IsNullOrEmpty(enumValueFetchedFromExcel))
            {
                return ValidationService.GetEnumerationMembers(
                    DataObject.Type,
                    TaxonomyId,
                    ElementName,
                    Document.IsDPMDocument)
                    .FirstOrDefault(mem => mem.Label == enumValueFetchedFromExcel.Trim()
                                           || mem.Value == enumValueFetchedFromExcel.Trim());
            }

            // Returned for a null DataObject or empty input. Callers test its Value or Label for
            // null to decide whether a match was found.
            return EnumMember.Empty;
        }

        /// <summary>
        /// Sets the connection AND notify the connection selection has been changed
        /// </summary>
        private void SetConnection()
        {
            // Clear out the DataObject fetch value when the Connection is changed to ensure the correct data is retrieved
            DataAdaptorFetchedValue = string.Empty;

            // Connections of any other type are ignored. For those, IsConnectionValid stays false,
            // because the SelectedConnection handler sets it to false before calling this method.
            if (SelectedConnection != null && SelectedConnection.ConnectionType == EssbaseConnectionProvider.ConnectionType)
            {
                try
                {
                    ConnectionToPass = _essbaseDataConnectionFactory.FromGenericConnection(SelectedConnection);
                    LoadData();
                }
                catch (Exception exp)
                {
                    IsConnectionValid = false;

                    // Log to file
                    Log.ErrorFormat("Error occurred when setting the essbase connection. {0}", exp);
                }
            }
        }

        /// <summary>
        /// Validates the result to be posted from the Essbase Member
        /// </summary>
        private void ValidateResult()
        {
            // In case of Text data type, validation was failing on UOMs, so added this workaround
            if (DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted))
            {
                IsDataAdaptorFetchedValueValid = false;
            }
            else
            {
                // Enum types validate the raw fetched value; all other types validate the
                // formatted text in the document's culture.
                var validation = ValidationService.ValidateValue(Document.FormatCulture, (DataType == DataType.Enumeration || DataType == DataType.QName) ? DataAdaptorFetchedValue : DataAdaptorFetchedValueFormatted, DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);
                IsDataAdaptorFetchedValueValid = validation.IsValid;
            }

            OnPropertyChanged(nameof(DataAdaptorFetchedValueFormatted));
        }

        /// <summary>
        /// Assigns the configuration to a data object.
        /// </summary>
        /// <param name="dataObj">The data object.</param>
        private void AssignConfiguration(IGenericDataObject dataObj)
        {
            // Requires SelectedConnection and ConnectionToPass to be non-null. Callers call this
            // method only when a connection is selected.
            GenericDataConnection.SetConnectionId(dataObj, SelectedConnection.UniqueId);

            var dimensions = new System.Collections.Generic.List<EssbaseDataAdaptorConfigurationRowViewModel>(DefaultDimensions);
            dimensions.AddRange(OtherDimensions);
            foreach (var row in dimensions)
            {
                var pathKey = row.DimensionInfo.CustomDimension.UniqueName;
                var configKeyPath = EssbaseHelper.GetConfigKeyForPath(pathKey, ConnectionToPass.DimensionMappings);
                // Dimensions with no configuration key in the connection's mappings are not
                // written at all, so any earlier values under them remain.
                if (!string.IsNullOrEmpty(configKeyPath))
                {
                    var configKeyLabel = EssbaseHelper.GetConfigKeyForLabel(pathKey, ConnectionToPass.DimensionMappings);
                    if (row.DimensionInfo.IsStaticDimension)
                    {
                        // An invalid static member is stored as empty strings for both the path
                        // and the label.
                        dataObj.Configuration[configKeyPath] = !row.StaticCustomMemberIsValid ? string.Empty : row.StaticCustomMemberPathToStore;
                        dataObj.Configuration[configKeyLabel] = !row.StaticCustomMemberIsValid ? string.Empty : EssbaseHelper.GetLabelFromPathForStaticMember(row.StaticCustomMemberPathToStore);
                    }
                    else
                    {
                        // Mapped member items are stored as empty strings, because they are
                        // derived from mapping data rather than saved as a path.
                        dataObj.Configuration[configKeyPath] = row.SelectedCustomMember == null ? string.Empty : row.SelectedCustomMember.MemberInfo.IsMappedMemberItem ? string.Empty : row.SelectedCustomMember.Path;
                        dataObj.Configuration[configKeyLabel] = row.SelectedCustomMember == null ? string.Empty : row.SelectedCustomMember.MemberInfo.IsMappedMemberItem ? string.Empty : row.SelectedCustomMember.MemberInfo.DisplayLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the dimensions for the essbase data connection.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // if the connection has dimensions
                if (ConnectionToPass != null && ConnectionToPass.ConnectionState == Enums.EssbaseConnectionState.ConnectionOpen)
                {
                    // Suppresses GetCellData while rows are created and their members preselected.
                    // If an exception is thrown before the flag is cleared, it stays true and
                    // later fetches are silently skipped.
                    _isLoadingMode = true; // to avoid on-load calling of GetData

                    IsConnectionValid = true;

                    SetConnectionDefaultedDimensions();

                    OtherDimensions.Clear();

                    // Rows are filled in a temporary collection and added at the end, so the bound
                    // OtherDimensions collection never shows rows whose member is not set yet.
                    var tempOtherDimensions = new ObservableCollection<EssbaseDataAdaptorConfigurationRowViewModel>();

                    // Every cached dimension that is not already a default dimension becomes an
                    // "other" row. The comparison is by reference against each DefaultDimensions
                    // row's DimensionInfo.
                    var nonDefaultDimensions =
                        ConnectionToPass.DimensionsCache.Where(
                            dim =>
                            !DefaultDimensions.Any(di => di.DimensionInfo == dim));
                    foreach (var connectionDim in nonDefaultDimensions)
                    {
                        tempOtherDimensions.Add(
                            new EssbaseDataAdaptorConfigurationRowViewModel(this)
                                                {
                                                    DimensionInfo = connectionDim,
                                                    MemberDisplayType = Enums.EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias
                                                });
                    }

                    foreach (var eachRow in tempOtherDimensions)
                    {
                        var pathKey = eachRow.DimensionInfo.CustomDimension.Dimension.UniqueName;
                        var configKeyForPath = EssbaseHelper.GetConfigKeyForPath(pathKey, ConnectionToPass.DimensionMappings);
                        // A saved key, even one holding an empty string, counts as a choice and
                        // suppresses the default. Only a key absent from the configuration falls
                        // back to the dimension's first or default member.
                        var shouldPickFirstDefault = true;
                        if (!string.IsNullOrEmpty(configKeyForPath))
                        {
                            shouldPickFirstDefault = !DataObject.Configuration.ContainsKey(configKeyForPath);
                            var savedValue = DataObject.Configuration.ContainsKey(configKeyForPath) ? DataObject.Configuration[configKeyForPath] : string.Empty;
                            if (!eachRow.DimensionInfo.IsStaticDimension)
                            {
                                // If the saved path no longer resolves in the hierarchy, a
                                // placeholder member carrying only the saved label is shown. If no
                                // label was saved either, the selection stays unset.
                                var selectedMem = EssbaseHelper.FindMemberFromHierarchy(eachRow.DimensionInfo, savedValue);
                                if (selectedMem != null)
                                {
                                    eachRow.SelectedCustomMember = selectedMem;
                                }
                                else
                                {
                                    // Check if label can be found 
                                    var configKeyForLabel = EssbaseHelper.GetConfigKeyForLabel(pathKey, ConnectionToPass.DimensionMappings);
                                    var savedLabelValue = DataObject.Configuration.ContainsKey(configKeyForLabel) ? DataObject.Configuration[configKeyForLabel] : string.Empty;
                                    if (!string.IsNullOrEmpty(savedLabelValue))
                                    {
                                        eachRow.SelectedCustomMember = new CustomMemberItem() 
                                        {
                                            MemberInfo = new EssbaseMemberInfo() 
                                            {
                                                DisplayLabel = savedLabelValue
                                            }
                                        };
                                    }
                                }
                            }
                            else
                            {
                                // Both the displayed and the stored static member take the label
                                // derived from the saved path, not the saved path itself.
                                eachRow.StaticCustomMember = EssbaseHelper.GetLabelFromPathForStaticMember(savedValue);
                                eachRow.StaticCustomMemberPathToStore = EssbaseHelper.GetLabelFromPathForStaticMember(savedValue);
                            }
                        }

                        if (shouldPickFirstDefault)
                        {
                            if (eachRow.DimensionInfo.IsStaticDimension)
                            {
                                eachRow.StaticCustomMember = eachRow.DimensionInfo.DefaultMemberName;
                                eachRow.StaticCustomMemberPathToStore = eachRow.DimensionInfo.DefaultMemberName;
                            }
                            else
                            {
                                eachRow.SelectedCustomMember = EssbaseHelper.SelectFirstMemberFromHierarchy(eachRow.DimensionInfo.CustomMembers);
                            }
                        }
                    }

                    foreach (var item in tempOtherDimensions)
                    {
                        OtherDimensions.Add(item);
                    }

                    // The flag must be cleared before GetCellData runs, because GetCellData
                    // returns at once while the flag is set. Row selections made during loading
                    // can trigger fetches, so the flag stops each row from causing a fetch of its
                    // own while the dimensions are still being built.
                    _isLoadingMode = false; // important to make LoadData complete before we call GetCellData, otherwise we get an infinite loop

                    OnPropertyChanged(nameof(DefaultDimensions));
                    OnPropertyChanged(nameof(OtherDimensions));
                    OnPropertyChanged(nameof(this.IsVisibleDefaultDimensions));

                    // After the fetch, the code below replaces the displayed value with the last
                    // saved read value. Even when the fetch succeeded, the dialog therefore shows
                    // AdaptorLastReadValue, which GetCellData updates only when the fetched value
                    // validated.
                    GetCellData();

                    if (Document.IsDPMDocument)
                    {
                        if (DataType == DataType.Enumeration || DataType == DataType.QName)
                        {
                            // For enum types the saved value is shown only when it resolves to an
                            // enum member with a label. Otherwise both displayed values are
                            // cleared.
                            var enumMemberByValue = GetEnumMember(DataObject.AdaptorLastReadValue);

                            if (enumMemberByValue?.Label != null)
                            {
                                DataAdaptorFetchedEnumValue = enumMemberByValue.Label;
                                DataAdaptorFetchedValue = enumMemberByValue.Value;
                            }
                            else
                            {
                                DataAdaptorFetchedEnumValue = string.Empty;
                                DataAdaptorFetchedValue = string.Empty;
                            }
                        }
                        else
                        {
                            DataAdaptorFetchedValue = DataObject.AdaptorLastReadValue;
                        }
                    }
                    else
                    {
                        DataAdaptorFetchedValue = DataObject.AdaptorLastReadValue;
                    }
                }
            }
            catch (Exception exp)
            {
                Log.ErrorFormat("Error occurred when initialising essbase data object. {0}", exp);
            }

            OnPropertyChanged(nameof(OtherDimensionsGroupBoxHeader));
        }

        /// <summary>
        /// Sets the connection defaulted dimensions.
        /// </summary>
        private void SetConnectionDefaultedDimensions()
        {
            // Rows are rebuilt from the adaptor's mapping types in their order. A type is skipped
            // when the connection does not name a dimension for it, or when that dimension is
            // missing from the cache.
            DefaultDimensions.Clear();

            foreach (var type in EssbaseDataAdaptor.MappingTypes)
            {
                var connectionDim = TryGetConnectionDimension(type);
                if (connectionDim != null)
                {
                    DefaultDimensions.Add(new EssbaseDataAdaptorConfigurationRowViewModel(this)
                    {
                        DimensionInfo = connectionDim,
                        MemberDisplayType = Enums.EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias,
                        ActualDimensionType = type,
                        SelectedCustomMember = TryFindMemberFromHierarchy(connectionDim) ?? GetMappedItem(type)
                    });
                }
            }
        }

        /// <summary>
        /// Gets the connection dimension based on mapping type.
        /// </summary>
        /// <param name="mappingType">Type of mapping.</param>
        /// <returns>Essbase Dimension</returns>
        private EssbaseDimension TryGetConnectionDimension(MappingIdentifierType mappingType)
        {
            // The connection configuration maps each mapping type to a dimension unique name. A
            // missing or blank name means the connection has no dimension of that type.
            if (!ConnectionToPass.Configuration.TryGetValue(EssbasePov.GetUniqName(mappingType), out var dimensionName))
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(dimensionName))
            {
                return null;
            }

            return ConnectionToPass.DimensionsCache.TryGetByUniqueName(dimensionName);
        }

        /// <summary>
        /// Tries the find member from hierarchy.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns>Essbase member.</returns>
        private CustomMemberItem TryFindMemberFromHierarchy(EssbaseDimension dimension)
        {
            var dimensionPathKey = GetDimensionPathKey(dimension);

            // Returns null when nothing was saved for this dimension, so the caller falls back to
            // the mapped item.
            if (!DataObject.Configuration.TryGetValue(dimensionPathKey, out var memberPath))
            {
                return null;
            }

            return EssbaseHelper.FindMemberFromHierarchy(dimension, memberPath);
        }

        /// <summary>
        /// Gets the dimension path key.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns>Path Key</returns>
        private string GetDimensionPathKey(EssbaseDimension dimension)
        {
            return EssbaseHelper.GetConfigKeyForPath(dimension.CustomDimension.Dimension.UniqueName, ConnectionToPass.DimensionMappings);
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        /// <value>The error message.</value>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>The error if any</returns>
        public override string this[string columnName]
        {
            get
            {
                string result = null;
                // Only SelectedConnection and DataAdaptorFetchedValueFormatted can report errors;
                // null means no error.
                if (columnName == nameof(SelectedConnection))
                {
                    // only throw the connection invalid messages if the user has selected the connection
                    if (!IsConnectionValid && SelectedConnection != null)
                    {
                        result = Resources.EssbaseDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorText;
                    }
                    else if (!IsConnectionValid && SelectedConnection == null)
                    {
                        result = Resources.EssbaseDataAdaptorConfigurationViewModelSelectedConnectionEmptyErrorText;
                    }
                }
                else if (columnName == nameof(DataAdaptorFetchedValueFormatted))
                {
                    if (!IsDataAdaptorFetchedValueValid)
                    {
                        result = Resources.EssbaseDataAdaptorConfigurationViewModelDataAdaptorFetchedValueErrorText;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedConnection))
            {
                // Choosing a connection resets its validity before it is rebuilt, so the dialog
                // cannot report the previous connection as valid. IsConnectionValid becomes true
                // only in LoadData when the session is open.
                if (SelectedConnection != null)
                {
                    IsConnectionValid = false;
                    this.SetConnection();
                }
                else
                {
                    IsConnectionValid = false;
                }

                OnPropertyChanged(nameof(EnablePOVGroupbox));
            }
            else if (e.PropertyName == nameof(DataObject))
            {
                // The "LastValidValue" notification is passed to this method as well, but it takes
                // neither branch and goes straight to the base.
                OnPropertyChanged("LastValidValue");
            }

            // Call this always to raise event
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Gets the selectable connection type.
        /// </summary>
        /// <value>
        /// Essbase Adaptor Connection.
        /// </value>
        protected override string ConnectionType
        {
            get { return typeof(EssbaseConnectionProvider).AssemblyQualifiedName; }
        }

        /// <summary>
        /// Gets Adaptor Type
        /// </summary>
        /// <returns>Essbase Adaptor Type</returns>
        protected override string GetAdaptorType()
        {
            return typeof(EssbaseDataAdaptor).FullName;
        }
    }
}
