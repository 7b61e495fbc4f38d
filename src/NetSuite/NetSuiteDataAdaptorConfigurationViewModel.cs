/*
 * Backs the dialog that links one document data object to a NetSuite value. Choosing a connection
 * loads its dimension trees and restores the account, custom segment, entity, classification,
 * department and location choices saved in the data object's Configuration. It then fetches the
 * cell value for the current selection on a background task. Selection setters start that fetch
 * again unless _isInitializing is set; the load and restore steps set that flag so one fetch
 * follows the whole batch. The fetched text is matched to enumeration members for DPM documents,
 * checked by the validation service, and written back with the selections into DataObject on save.
 * A nested FluentValidation validator checks the connection, the fetched value and that each
 * selected member still exists in the loaded trees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common.Collections;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.Data;
using DataAdaptors.Common.GenericDataConnection;
using EnsureThat;
using FluentValidation;
using log4net;
using NetSuite.Data;
using NetSuite.DataConnections;
using NetSuite.Helpers;
using static NetSuite.Helpers.Enums;
using NetSuite.Properties;
using NetSuite.Services;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using TaxonomyData;

namespace NetSuite
{
    public sealed class NetSuiteDataAdaptorConfigurationViewModel : BaseSingleAdaptorConfigurationViewModel
    {       
        private static readonly ILog Log = LogManager.GetLogger(typeof(NetSuiteDataAdaptorConfigurationViewModel));

        private readonly IMappingService _mappingService;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly IConnectionFactory _connectionFactory;
        private readonly IBusyService _busyService;
        /// <summary>
        /// Set while trees are loaded or saved selections are restored. Selection setters reached
        /// meanwhile keep the connection default markers, and GetNetSuiteCellDataAsync returns at
        /// once.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// True after a non-null SelectedCellTextItem assignment. OnPropertyChanged fetches only
        /// while it is set and then clears it, and the cell text branch of
        /// SetDataAdaptorFetchedValue clears it as well.
        /// </summary>
        private bool _explicitlySelectedCellTextItem;
        private NetSuiteDataConnection _connectionToPass;
        private CellTextInfo _selectedCellTextItem;
        /// <summary>
        /// Holds the last fetch result. It is an empty string when no fetch ran or the fetch was
        /// skipped, a ValueItem, or anything else, which SetDataAdaptorFetchedValue reads as a
        /// NetSuitePovResult.
        /// </summary>
        private object _cellData;
        /// <summary>
        /// Label of the mapped entity member, written by GetMappedEntityItem. The validator uses it
        /// to check the mapping, and save uses it to decide whether an entity path is stored.
        /// </summary>
        private string _mappedEntityValue = string.Empty;
        private CustomNetSuiteAccountCacheItem _selectedAccountItem;
        private CustomNetSuiteMetadataCacheItem _selectedClassificationItem;
        private CustomNetSuiteMetadataCacheItem _selectedDepartmentItem;
        private CustomNetSuiteMetadataCacheItem _selectedEntityItem;
        private CustomNetSuiteMetadataCacheItem _selectedLocationItem;
        /// <summary>
        /// A non-null marker means the matching selection came from the connection's configured
        /// default, so save stores an empty path for that dimension. Restore resets all three to
        /// null, the fallback getters fill them, and a user change of the selection nulls them
        /// again. The initial empty strings also count as non-null.
        /// </summary>
        private string _connectionDefaultClassificationItem = string.Empty;
        private string _connectionDefaultDepartmentItem = string.Empty;
        private string _connectionDefaultLocationItem = string.Empty;

        public ObservableCollection<DataAdaptorConfigurationRowViewModel> CustomDimensionsCollection { get; } = new ObservableCollection<DataAdaptorConfigurationRowViewModel>();

        public ObservableCollection<Object> AccountItemsCollection { get; } = new ObservableCollection<Object>();

        public ObservableCollection<object> ClassificationItemsCollection { get; } = new ObservableCollection<object>();

        public ObservableCollection<object> DepartmentItemsCollection { get; } = new ObservableCollection<object>();

        public ObservableCollection<object> EntityItemsCollection { get; } = new ObservableCollection<object>();

        public ObservableCollection<object> LocationItemsCollection { get; } = new ObservableCollection<object>();

        public ObservableCollection<CellTextInfo> CellTextItems { get; } = new ObservableCollection<CellTextInfo>();

        /// <summary>
        /// Obtained under the class name, the same name GetNetSuiteCellDataAsync uses when it takes
        /// its busy token.
        /// </summary>
        public BusyState BusyState { get; }

        public NetSuiteDataConnection ConnectionToPass
        {
            get { return _connectionToPass; }
            set { SetAndValidateValue(ref _connectionToPass, value); }
        }

        /// <summary>
        /// An anchor name beginning with "Position " selects the data-object label text; any other
        /// anchor selects the data-object-name text.
        /// </summary>
        public override string DataObjectLabel => AnchorName.StartsWith("Position ") ? Resources.NetSuiteDataAdaptorConfigurationViewModelDataObjectLabelDataObjectText : Resources.NetSuiteDataAdaptorConfigurationViewModelDataObjectLabelDataObjectNameText;
        public override string Title => Resources.NetSuiteDataAdaptorConfigurationViewModelTitle;

        public MemberSelectorDisplayItemType AccountItemDisplayType { get; } = MemberSelectorDisplayItemType.ShowNameAndDescription;

        public MemberSelectorDisplayItemType EntityItemDisplayType { get; } = MemberSelectorDisplayItemType.ShowNameAndDescription;

        public MemberSelectorDisplayItemType DepartmentItemDisplayType { get; } = MemberSelectorDisplayItemType.ShowNameAndDescription;

        public MemberSelectorDisplayItemType ClassificationItemDisplayType { get; } = MemberSelectorDisplayItemType.ShowNameAndDescription;

        public MemberSelectorDisplayItemType LocationItemDisplayType { get; } = MemberSelectorDisplayItemType.ShowNameAndDescription;

        /// <summary>
        /// GetApplicationData raises this change once the trees are loaded, so the group follows
        /// the connection choice.
        /// </summary>
        public bool EnablePOVGroupbox => SelectedConnection != null;

        public CustomNetSuiteAccountCacheItem SelectedAccountItem
        {
            get { return _selectedAccountItem; }
            set { SetAndValidateValue(ref _selectedAccountItem, value, GetNetSuiteCellDataAsync); }
        }

        public CustomNetSuiteMetadataCacheItem SelectedClassificationItem
        {
            get { return _selectedClassificationItem; }
            set
            {
                // A change outside initialization is a user choice, so the default marker is
                // dropped and save stores the chosen path instead of an empty one. The setter
                // callback then fetches the cell data again.
                if (!_isInitializing)
                    _connectionDefaultClassificationItem = null;
                SetAndValidateValue(ref _selectedClassificationItem, value, GetNetSuiteCellDataAsync);
            }
        }

        public CustomNetSuiteMetadataCacheItem SelectedDepartmentItem
        {
            get { return _selectedDepartmentItem; }
            set
            {
                // Same rule as SelectedClassificationItem, applied to the department default
                // marker.
                if (!_isInitializing)
                    _connectionDefaultDepartmentItem = null;
                SetAndValidateValue(ref _selectedDepartmentItem, value, GetNetSuiteCellDataAsync);
            }
        }

        public CustomNetSuiteMetadataCacheItem SelectedEntityItem
        {
            get { return _selectedEntityItem; }
            set { SetAndValidateValue(ref _selectedEntityItem, value, GetNetSuiteCellDataAsync); }
        }

        public CustomNetSuiteMetadataCacheItem SelectedLocationItem
        {
            get { return _selectedLocationItem; }
            set
            {
                // Same rule as SelectedClassificationItem, applied to the location default marker.
                if (!_isInitializing)
                    _connectionDefaultLocationItem = null;
                SetAndValidateValue(ref _selectedLocationItem, value, GetNetSuiteCellDataAsync);
            }
        }

        public CellTextInfo SelectedCellTextItem
        {
            get { return _selectedCellTextItem; }
            set
            {
                // A null assignment keeps the previous item and only raises the notification. A
                // non-null one flags an explicit choice, which OnPropertyChanged answers with a
                // fetch.
                if (value != null)
                {
                    _selectedCellTextItem = value;
                    _explicitlySelectedCellTextItem = true;
                }
                OnPropertyChanged(nameof(SelectedCellTextItem));
            }
        }

        /// <summary>
        /// Constant false. The cell text load, restore and save steps therefore return early, and
        /// the validator's cell text rules are skipped.
        /// </summary>
        public bool UsesCellText => false;

        protected override string ConnectionType => typeof(NetSuiteConnectionProvider).AssemblyQualifiedName;

        public NetSuiteDataAdaptorConfigurationViewModel(
            IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IMappingService mappingService,
            IGenericDataObjectFactory genericDataObjectFactory,
            IConnectionFactory connectionFactory,
            IBusyService busyService)
            : base(documentEditorState, dataService, validationService, currentDocumentService)
        {
            // Each dependency must be non-null; EnsureThat throws before any field is assigned.
            EnsureThat.Ensure.That(mappingService, nameof(mappingService)).IsNotNull();
            EnsureThat.Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            EnsureThat.Ensure.That(connectionFactory, nameof(connectionFactory)).IsNotNull();
            EnsureThat.Ensure.That(busyService, nameof(busyService)).IsNotNull();

            _mappingService = mappingService;
            _genericDataObjectFactory = genericDataObjectFactory;
            _connectionFactory = connectionFactory;
            _busyService = busyService;
            BusyState = _busyService.GetBusyState(nameof(NetSuiteDataAdaptorConfigurationViewModel));
        }

        protected override void ExecuteSaveCommand(object parameter)
        {
            // The adaptor type is stamped first, so it is stored even when no connection is
            // chosen.
            DataObject.AdaptorType = GetAdaptorType();
            if (SelectedConnection == null)
            {
                // With no connection the dialog closes without writing the connection id or any
                // POV keys.
                RaiseRequestClose(true);
                return;
            }

            DataObject.Configuration["ConnectionId"] = SelectedConnection.UniqueId;

            // Writes the account, then the custom segments, then the entity with its mapping rule,
            // then the three connection-default dimensions. Each one writes a path key and a label
            // key.
            SaveAccountPovToDataObject();
            SaveCustomDimensionsToDataObject();
            SaveMappedPovToDataObject(_selectedEntityItem, _mappedEntityValue, NetSuitePov.Entity);
            SaveConnectionPovToDataObject(_selectedClassificationItem, _connectionDefaultClassificationItem, NetSuitePov.Classification);
            SaveConnectionPovToDataObject(_selectedDepartmentItem, _connectionDefaultDepartmentItem, NetSuitePov.Department);
            SaveConnectionPovToDataObject(_selectedLocationItem, _connectionDefaultLocationItem, NetSuitePov.Location);
            SaveCellTextToDataObject();

            // For DPM QName or enumeration data, the last read value keeps the member label set by
            // SetDataAdaptorFetchedValue. The raw fetched value, the member value when one
            // matched, is what goes into Value below.
            if (Document.IsDPMDocument && (DataType == DataType.QName || DataType == DataType.Enumeration))            
                DataObject.AdaptorLastReadValue = DataAdaptorFetchedEnumValue;            
            else            
                DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
            
            // Value changes only when the fetch validated and differs from it. Replacing it resets
            // RoundingAdjustment to 0, so no adjustment made against the old value carries over.
            if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
            {
                DataObject.Value = DataAdaptorFetchedValue;
                DataObject.RoundingAdjustment = 0;
            }
            // Through the OnPropertyChanged override this also raises LastValidValue.
            OnPropertyChanged(nameof(DataObject));
            RaiseRequestClose(true);
        }

        public override bool CanShowDialog()
        {
            // The dialog opens with no connection chosen, or when the connection reports
            // ApplicationOpen. Any other state, including a null ConnectionToPass with a
            // connection selected, blocks it.
            return SelectedConnection == null || ConnectionToPass?.ConnectionState == NetSuiteConnectionState.ApplicationOpen;
        }

        public override string GetNoSingleEditAvailableMessage()
        {
            // Expects SelectedConnection to be set, which holds whenever CanShowDialog returned
            // false.
            return String.Format(Resources.NetSuiteDataAdaptorConfigurationViewModelCannotDisplayMessage, SelectedConnection.Name);
        }

        public IReadOnlyCollection<string> GetConnectionProviderSupportedConnectionTypes()
        {
            return NetSuiteConnectionProvider.SupportedConnectionTypes;
        }

        public NetSuiteDataConnection GetConnection(IGenericDataConnection conn)
        {
            // The argument is cast when it is already a NetSuiteDataConnection. Other connection
            // types are converted by the factory.
            return conn is NetSuiteDataConnection ? (NetSuiteDataConnection)conn : _connectionFactory.CreateFrom(conn);
        }

        protected override string GetAdaptorType()
        {
            // Stored in DataObject.AdaptorType on save.
            return typeof(NetSuiteDataAdaptor).FullName;
        }

        private EnumMember GetEnumMember(string enumValueFetchedFromExcel)
        {
            // A null DataObject or blank text yields EnumMember.Empty. Otherwise the first member
            // whose label or value equals the trimmed text is returned, or null when none matches.
            // For example, " Yes " matches a member labelled "Yes".
            if (DataObject == null || string.IsNullOrEmpty(enumValueFetchedFromExcel))            
                return EnumMember.Empty;            

            return ValidationService.GetEnumerationMembers(DataObject.Type, TaxonomyId, ElementName, Document.IsDPMDocument).
                FirstOrDefault(mem => mem.Label == enumValueFetchedFromExcel.Trim() || mem.Value == enumValueFetchedFromExcel.Trim());
        }

        private void ConnectToWebServiceAndGetMetaData()
        {
            // The previous value is cleared first, so a failed or unsupported connection shows no
            // stale value.
            DataAdaptorFetchedValue = string.Empty;
            // A connection whose type is not in the provider's supported list is ignored.
            // IsConnectionValid keeps the false that the connection change set.
            if (SelectedConnection == null || !GetConnectionProviderSupportedConnectionTypes().Contains(SelectedConnection.ConnectionType))
                return;
            try
            {
                // Cell texts are loaded before the state check. Trees are read only for an open
                // application, so for any other state IsConnectionValid stays false.
                ConnectionToPass = GetConnection(SelectedConnection);
                PopulateCellTextItems();
                if (ConnectionToPass.ConnectionState == NetSuiteConnectionState.ApplicationOpen)
                {
                    GetApplicationData();
                }
            }
            catch (Exception ex)
            {
                Log.Error($"An exception during establishing connection to server and get metadata : {ex}");
                // Any failure while converting or loading marks the connection invalid, which the
                // validator's connection rule then reports.
                IsConnectionValid = false;
            }
        }

        private void GetApplicationData()
        {
            // Any selection setter reached while the collections are refilled returns without
            // fetching and keeps the connection defaults.
            _isInitializing = true;
            try
            {
                LoadDimensionItems(AccountItemsCollection, NetSuitePov.Account);
                CustomDimensionsCollection.Clear();
                // Custom segment rows are rebuilt from the connection, one row per segment.
                CustomDimensionsCollection.AddRange(GetCustomDimensionsHierarchy());
                LoadDimensionItems(AccountItemsCollection, NetSuitePov.Account);
                LoadDimensionItems(ClassificationItemsCollection, NetSuitePov.Classification);
                LoadDimensionItems(EntityItemsCollection, NetSuitePov.Entity);
                LoadDimensionItems(DepartmentItemsCollection, NetSuitePov.Department);
                LoadDimensionItems(LocationItemsCollection, NetSuitePov.Location);
                OnPropertyChanged(nameof(EnablePOVGroupbox));
                // Only a complete load marks the connection valid. An exception is logged and
                // leaves the flag as it was.
                IsConnectionValid = true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat(
                    "An exception occurred on getting NetSuite application data for connection '{0}'\n{1}",
                    ConnectionToPass.Name, ex);
            }
            // Cleared after the catch, so the flag drops both on success and after any caught
            // exception.
            _isInitializing = false;
        }

        private void LoadDimensionItems(Collection<object> itemsCollection, NetSuitePov netSuitePov)
        {
            // Refilling in place keeps the same collection instance, which the view and the
            // validator's tree lookups both use.
            itemsCollection.Clear();
            itemsCollection.AddRange(ConnectionToPass.GetTree(netSuitePov.DimensionType, string.Empty));
        }

        private void ValidateResult()
        {
            // A non-DPM string item with no formatted text is invalid at once, and the validation
            // service is not asked.
            if (DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted) && !Document.IsDPMDocument)            
                IsDataAdaptorFetchedValueValid = false;            
            else
            {
                // QName and enumeration values are checked in raw form, which for a matched DPM
                // member is the member value; other types are checked in formatted form.
                string strValue = (DataType == DataType.QName || DataType == DataType.Enumeration) ?
                    DataAdaptorFetchedValue : DataAdaptorFetchedValueFormatted;

                ValidationResult isValidResult = ValidationService.ValidateValue(Document.FormatCulture, strValue, DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);
                // Empty formatted text beside non-blank raw text marks the value invalid, whatever
                // the service returned.
                if (string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted) && !String.IsNullOrWhiteSpace(DataAdaptorFetchedValue))
                    IsDataAdaptorFetchedValueValid = false;
                else
                    IsDataAdaptorFetchedValueValid = isValidResult.IsValid;
            }
            // Re-validates the formatted property, so HaveValidFetchedValue reads the new flag and
            // the error message updates.
            ValidateAsync(nameof(DataAdaptorFetchedValueFormatted));
        }

        /// <summary>
        /// async void: setters and OnPropertyChanged start it without awaiting. Outcomes show only
        /// through the fetched value, IsDataAdaptorFetchedValueValid and the log.
        /// </summary>
        internal async void GetNetSuiteCellDataAsync()
        {
            if (_isInitializing)
            {
                return;
            }
            // The busy token is held across the await and disposed when the method leaves by any
            // path.
            using (_busyService.GetBusyStateToken(
                nameof(NetSuiteDataAdaptorConfigurationViewModel), 
                Properties.Resources.DataAdaptorConfigurationBusyMessage))
            {
                // Resetting to an empty string makes SetDataAdaptorFetchedValue produce an empty
                // value when the server call is skipped below.
                _cellData = string.Empty;
                try
                {
                    DataAdaptorFetchedValue = string.Empty;
                    IsDataAdaptorFetchedValueValid = true;
                    // A missing data object or any failing dimension rule skips the server call.
                    // The empty result still goes through SetDataAdaptorFetchedValue, so a non-DPM
                    // numeric item shows "0" and validation runs.
                    if ((DataObject == null) || !AreAllDimensionValid())
                    {
                        SetDataAdaptorFetchedValue();
                        return;
                    }

                    Log.DebugFormat("Getting NetSuite Cell Data");

                    // GetCellData runs on a thread-pool task so the caller's thread is not
                    // blocked. It receives a clone built from the current selections, not
                    // DataObject itself.
                    _cellData = await Task.Run(() => ConnectionToPass.GetCellData(CreateCompleteDataObject()));
                    SetDataAdaptorFetchedValue();
                }
                catch (Exception ex)
                {
                    Log.Error($"An exception during getting cell data : {ex}");
                    // A failed fetch clears the value and marks it invalid; validation is not
                    // re-run on this path.
                    DataAdaptorFetchedValue = string.Empty;
                    IsDataAdaptorFetchedValueValid = false;
                }
            }
        }

        private IGenericDataObject CreateCompleteDataObject()
        {
            // The clone carries the unsaved selections, so DataObject keeps its saved
            // configuration until ExecuteSaveCommand runs.
            IGenericDataObject dataObject = _genericDataObjectFactory.Clone(DataObject);
            dataObject.Configuration["ConnectionId"] = SelectedConnection.UniqueId;
            // Missing selections are written as empty paths, so the clone never keeps a saved path
            // the user cleared.
            dataObject.Configuration[NetSuitePov.Account.DataObjectPath] = _selectedAccountItem?.Path ?? string.Empty;
            AssignCustomDimensionPathsToDataObject(dataObject);
            SetMappedValue(dataObject, NetSuitePov.Entity, _selectedEntityItem);
            SetMappedValue(dataObject, NetSuitePov.Classification, _selectedClassificationItem);
            SetMappedValue(dataObject, NetSuitePov.Department, _selectedDepartmentItem);
            SetMappedValue(dataObject, NetSuitePov.Location, _selectedLocationItem);
            // The NetSuite adaptor found for the clone's AdaptorType turns this clone into the
            // object actually sent to GetCellData.
            return GetMappedValueDataObjects(dataObject);
        }

        private void SetMappedValue(IGenericDataObject dataObject, NetSuitePov pov, CustomNetSuiteMetadataCacheItem selectedItem)
        {
            dataObject.Configuration[pov.DataObjectPath] = selectedItem?.Path ?? string.Empty;
        }

        private void SetDataAdaptorFetchedValue()
        {
            // Starts invalid; ValidateResult at the end sets the final flag.
            IsDataAdaptorFetchedValueValid = false;

            String strRetValue;
            var valueItem = _cellData as ValueItem;
            // An empty string gives an empty value, a ValueItem gives its formatted text, and
            // anything else is cast to NetSuitePovResult and read through the cell text items.
            if (_cellData is string && string.IsNullOrEmpty((string)_cellData))
            {
                strRetValue = string.Empty;
            }
            else if (valueItem != null)
            {
                strRetValue = valueItem.FormattedValue;
            }
            else
            {
                NetSuitePovResult cellTextResult = _cellData as NetSuitePovResult;
                CellTextInfo currentSelection = SelectedCellTextItem;
                var selectedTextValue = UpdateCellTextItemsAndGetSelectedCellTextValue(cellTextResult, currentSelection);
                strRetValue = selectedTextValue.ActualValue;
                // The explicit-choice flag is consumed here, so the same choice does not start
                // another fetch.
                _explicitlySelectedCellTextItem = false;
            }


            // A blank numeric result in a non-DPM document becomes "0"; for example, a skipped
            // fetch yields "" and is shown and validated as 0.
            if (!Document.IsDPMDocument && (DataType == DataType.Numeric) && string.IsNullOrWhiteSpace(strRetValue))            
                strRetValue = "0";
            

            // DPM QName and enumeration results are matched to taxonomy members. A match stores
            // the member label for display and the member value as the fetched value; no match
            // stores the raw text in both.
            if(Document.IsDPMDocument && (DataType == DataType.QName || DataType == DataType.Enumeration))
            {
                EnumMember enumVal = GetEnumMember(strRetValue);
                if(enumVal?.Value != null)
                {
                    DataAdaptorFetchedEnumValue = enumVal.Label;
                    DataAdaptorFetchedValue = enumVal.Value;
                }
                else
                {
                    DataAdaptorFetchedEnumValue = strRetValue;
                    DataAdaptorFetchedValue = strRetValue;
                }
            }
            else
                DataAdaptorFetchedValue = strRetValue;

            ValidateResult();
        }

        private ValueItem UpdateCellTextItemsAndGetSelectedCellTextValue(NetSuitePovResult cellTextResult, CellTextInfo selectedCellTextItem)
        {
            // Starts as an empty ValueItem, so a selected text missing from the result yields an
            // empty actual value.
            var selectedCellTextValue = new ValueItem();
            // First throws when no item is marked default. The default entry receives the main
            // result value.
            var defaultCellTextValue = CellTextItems.First(itm => itm.IsDefault);
            defaultCellTextValue.Value = cellTextResult.Value.ActualValue;

            // Only texts whose name already exists in CellTextItems are updated; other names from
            // the result are ignored.
            foreach (CellTextInfo cellText in cellTextResult.CellTexts)
            {
                CellTextInfo cellTextModel = CellTextItems.FirstOrDefault(cell => cell.Name == cellText.Name);
                if (cellTextModel != null)
                {
                    cellTextModel.Value = cellText.Value;
                    if (selectedCellTextItem.Name == cellTextModel.Name)                    
                        selectedCellTextValue.ActualValue = cellText.Value;
                    
                }
            }

            // Choosing the default entry returns the main result value itself, replacing any
            // named-text match.
            if (selectedCellTextItem.IsDefault)            
                selectedCellTextValue = cellTextResult.Value;   
            
            return selectedCellTextValue;
        }

        private void AssignCustomDimensionPathsToDataObject(IGenericDataObject dataObj)
        {
            foreach (DataAdaptorConfigurationRowViewModel customDimension in CustomDimensionsCollection)
            {
                // The key comes from the helper and the connection's custom dimension mappings,
                // the same way restore and save build it.
                string configKeyPath = NetSuiteHelper.GetPathConfigKey(NetSuiteDimensionType.CustomSegment, customDimension.DimensionUniqName, ConnectionToPass.CustomDimensionMappings);
                dataObj.Configuration[configKeyPath] = customDimension.SelectedCustomMember == null ? string.Empty : customDimension.SelectedCustomMember.Path;
            }
        }

        private CustomNetSuiteMetadataCacheItem GetConnectionDefaultDepartmentItem()
        {
            // Records the connection's configured default in the marker field before returning it
            // formatted as a selectable item. LoadValueFromDataObject calls this only when the
            // saved path is empty.
            _connectionDefaultDepartmentItem = NetSuiteHelper.GetConnectionDefaultDepartmentItem(ConnectionToPass.Configuration);
            return NetSuiteHelper.GetConnectionDefaultFormattedItem(_connectionDefaultDepartmentItem);
        }

        private CustomNetSuiteMetadataCacheItem GetConnectionDefaultClassItem()
        {
            // Same pattern as the department default, for classification.
            _connectionDefaultClassificationItem = NetSuiteHelper.GetConnectionDefaultClassItem(ConnectionToPass.Configuration);
            return NetSuiteHelper.GetConnectionDefaultFormattedItem(_connectionDefaultClassificationItem);
        }

        private CustomNetSuiteMetadataCacheItem GetConnectionDefaultLocationItem()
        {
            // Same pattern as the department default, for location.
            _connectionDefaultLocationItem = NetSuiteHelper.GetConnectionDefaultLocationItem(ConnectionToPass.Configuration);
            return NetSuiteHelper.GetConnectionDefaultFormattedItem(_connectionDefaultLocationItem);
        }

        private CustomNetSuiteMetadataCacheItem GetMappedEntityItem()
        {
            // The mapped member's label lands in _mappedEntityValue for the validator and for
            // save.
            return GetMappedItem(MappingIdentifierType.EntityIdentifier, out _mappedEntityValue);
        }

        private CustomNetSuiteMetadataCacheItem GetMappedItem(MappingIdentifierType mappingType, out string mappedValue)
        {
            CustomNetSuiteMetadataCacheItem netSuiteMetadataCacheItem =
                NetSuiteHelper.GetMappedItem(mappingType, Document, DataObject, _mappingService, ConnectionToPass);
            // The label is read from the unformatted item before GetMappedFormattedItem wraps it
            // for display.
            mappedValue = netSuiteMetadataCacheItem.MetadataCacheItem.Label;
            return NetSuiteHelper.GetMappedFormattedItem(netSuiteMetadataCacheItem);
        }

        private bool AreAllDimensionValid()
        {
            string[] dimensionControlNames =
            {
                nameof(SelectedAccountItem),
                nameof(SelectedEntityItem),
                nameof(SelectedClassificationItem),
                nameof(SelectedDepartmentItem),
                nameof(SelectedLocationItem)
            };
            // Each of the five fixed selectors is checked by property name, then each custom
            // segment row by its own IsValid. One failure, such as a null account, stops the
            // fetch.
            bool isInitialDimensionValid = dimensionControlNames.All(IsValid);
            return isInitialDimensionValid && CustomDimensionsCollection.All(d => d.IsValid);
        }

        private IEnumerable<DataAdaptorConfigurationRowViewModel> GetCustomDimensionsHierarchy()
        {
            var customDimensionsHierarchy = new List<DataAdaptorConfigurationRowViewModel>();
            // Each hierarchy entry becomes one row: the key is the segment's unique name and the
            // value its member tree.
            foreach (KeyValuePair<string, IEnumerable<object>> customDimensionMemberPair in ConnectionToPass.GetCustomDimensionsHierarchy())
            {
                var rowViewModel = new DataAdaptorConfigurationRowViewModel(this)
                {
                    DimensionName = ConnectionToPass.GetDimensionName(customDimensionMemberPair.Key),
                    DimensionUniqName = customDimensionMemberPair.Key,
                    MemberDisplayType = MemberSelectorDisplayItemType.ShowNameAndDescription
                };
                rowViewModel.CustomMembersCollection.AddRange(customDimensionMemberPair.Value);
                customDimensionsHierarchy.Add(rowViewModel);
            }
            return customDimensionsHierarchy;
        }

        private IGenericDataObject GetMappedValueDataObjects(IGenericDataObject dataObject)
        {
            // The cast expects DataService to return the NetSuite adaptor for the object's
            // AdaptorType.
            return ((NetSuiteDataAdaptor) DataService.GetAdaptor(dataObject.AdaptorType))
                .GetMappedValueDataObjects(dataObject, Document, ConnectionToPass);
        }

        /// <summary>
        /// Reacts to property names before the base raises the event. SelectedConnection reloads
        /// everything, SelectedAccountItem moves every custom segment row, and an explicit cell
        /// text choice fetches again.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedCellTextItem):
                    // Fetches only for a choice flagged by the SelectedCellTextItem setter, then
                    // clears the flag so later notifications do not fetch again.
                    if (Document != null && DataObject != null && SelectedCellTextItem != null &&
                        _explicitlySelectedCellTextItem)
                    {
                        GetNetSuiteCellDataAsync();
                        _explicitlySelectedCellTextItem = false;
                    }
                    break;
                case nameof(SelectedConnection):
                    // Validity is reset before loading; GetApplicationData sets it true only after
                    // a full load.
                    IsConnectionValid = false;
                    if (SelectedConnection != null)
                    {
                        ConnectToWebServiceAndGetMetaData();
                        // Saved selections are restored after the trees exist, because restoring
                        // looks each saved path up in them.
                        SetupPOVFromSavedValues();
                    }
                    // Runs even when the connection was cleared, so the NotNull rule reports the
                    // empty selection.
                    ValidateAllAsync();
                    break;
                case nameof(DataObject):
                    OnPropertyChanged(nameof(LastValidValue));
                    break;
                case nameof(SelectedAccountItem):
                    // With metadata present, a chosen account moves each segment row to its top
                    // member, and a cleared account empties every row.
                    if (ConnectionToPass.HasMetaData())
                    {
                        if (SelectedAccountItem != null)
                        {
                            SelectTopCustomMembers();
                        }
                        else
                        {
                            SetSelectedCustomMembersToNull();
                        }
                    }
                    break;
            }
            base.OnPropertyChanged(e);
        }

        private void PopulateCellTextItems()
        {
            // Nothing loads without a connection or while UsesCellText is false. Otherwise the
            // list is replaced, and First throws if the connection returns no texts.
            if (_connectionToPass == null || !UsesCellText) return;
            CellTextItems.Clear();
            CellTextItems.AddRange(_connectionToPass.GetCellTexts());
            SelectedCellTextItem = CellTextItems.First();
        }

        private void SetSelectedCustomMembersToNull()
        {
            foreach (DataAdaptorConfigurationRowViewModel customMembersRow in CustomDimensionsCollection)
            {
                customMembersRow.SelectedCustomMember = null;
            }
        }

        private void SetupPOVFromSavedValues()
        {
            // A connection that is not open has no trees to search, so only a fetch is started.
            // With no valid dimensions that fetch ends in an empty value.
            if (ConnectionToPass?.ConnectionState != NetSuiteConnectionState.ApplicationOpen)
            {
                GetNetSuiteCellDataAsync();
                return;
            }
            _isInitializing = true;
            try
            {
                // All three markers are cleared, so only dimensions without a saved path get one
                // from the fallback getters.
                _connectionDefaultClassificationItem = _connectionDefaultDepartmentItem = _connectionDefaultLocationItem = null;
                // The account comes before the custom segments because a SelectedAccountItem
                // change resets every segment row in OnPropertyChanged. Restoring the segments
                // afterwards keeps their saved members.
                LoadAccountFromDataObject();
                SetupCustomDimensionsPOVFromSavedValues();
                // Entity falls back to the mapped member; classification, department and location
                // fall back to the connection's default.
                SelectedEntityItem = LoadValueFromDataObject(EntityItemsCollection, NetSuitePov.Entity, GetMappedEntityItem);
                SelectedClassificationItem = LoadValueFromDataObject(ClassificationItemsCollection, NetSuitePov.Classification, GetConnectionDefaultClassItem);
                SelectedDepartmentItem = LoadValueFromDataObject(DepartmentItemsCollection, NetSuitePov.Department, GetConnectionDefaultDepartmentItem);
                SelectedLocationItem = LoadValueFromDataObject(LocationItemsCollection, NetSuitePov.Location, GetConnectionDefaultLocationItem);
                LoadCellTextFromDataObject();
            }
            finally
            {
                // The flag is cleared even if restoring throws, so later selections fetch again.
                _isInitializing = false;
            }
            // One fetch for the restored state replaces the fetches each setter would otherwise
            // have started.
            GetNetSuiteCellDataAsync();
        }

        private void LoadAccountFromDataObject()
        {
            // No saved path leaves the account unselected.
            var accountItemPath = DataObject.Configuration[NetSuitePov.Account.DataObjectPath];
            if (string.IsNullOrEmpty(accountItemPath))            
                return;
            
            CustomNetSuiteAccountCacheItem accountItemFromTree = ConnectionToPass.GetAccountCacheItemFromTree(accountItemPath, AccountItemsCollection);
            // A saved path missing from the tree becomes a new item labelled with the last label
            // GetLabelsFromPath returns. The saved choice stays visible, while BeValidAccount's
            // tree lookup fails for that path.
            if (accountItemFromTree != null)
            {
                SelectedAccountItem = accountItemFromTree;
            }
            else
            {
                var accountCacheItemLabel = NetSuiteHelper.GetLabelsFromPath(accountItemPath).LastOrDefault() ?? string.Empty;
                SelectedAccountItem = new CustomNetSuiteAccountCacheItem("pack://application:,,,/GalveRia.NetSuite;component/Images/Invoice.png")
                {
                    Path = accountItemPath,
                    AccountCacheItem = NetSuiteHelper.GetInvalidAccountItem(accountCacheItemLabel),
                };
            }
        }

        private CustomNetSuiteMetadataCacheItem LoadValueFromDataObject(IEnumerable<object> hierarhy, NetSuitePov pov, Func<CustomNetSuiteMetadataCacheItem> getMappedItem)
        {
            // An empty path means nothing was saved for this dimension. The fallback then supplies
            // the entity mapping or connection default, and it also sets the matching marker
            // field.
            string dataObjectItemPath = DataObject.Configuration[pov.DataObjectPath];
            if (string.IsNullOrEmpty(dataObjectItemPath))            
                return getMappedItem();
            
            CustomNetSuiteMetadataCacheItem itemFromTree = ConnectionToPass.GetMetaDataCacheItemFromTree(dataObjectItemPath, hierarhy, pov.DimensionType, string.Empty);
            if (itemFromTree != null)            
                return itemFromTree;            
            // A path no longer in the tree becomes a new item labelled with the path's last label
            // and the dimension's icon. The validator then finds no tree item for it.
            var cacheItemLabel = NetSuiteHelper.GetLabelsFromPath(dataObjectItemPath).LastOrDefault() ?? string.Empty;
            return new CustomNetSuiteMetadataCacheItem(NetSuiteHelper.GetPovDimensionImageSource(pov))
            {
                Path = dataObjectItemPath,
                MetadataCacheItem = NetSuiteHelper.GetInvalidMetaDataItem(cacheItemLabel)
            };
        }

        private void LoadCellTextFromDataObject()
        {
            if (!UsesCellText) return;
            // A blank saved option selects the first text. A saved name is looked up, or created
            // as a new item with an empty value, which BeValidText rejects while texts are loaded.
            SelectedCellTextItem = string.IsNullOrEmpty(DataObject.Configuration["CellTextOption"])
                ? CellTextItems.First()
                : GetCellTextItem(DataObject.Configuration["CellTextOption"]);
        }

        private CellTextInfo GetCellTextItem(string cellTextFieldName)
        {
            var selectedCellTextItem = CellTextItems.FirstOrDefault(ct => ct.Name == cellTextFieldName);
            if (selectedCellTextItem == null)
            {
                selectedCellTextItem = new CellTextInfo
                {
                    Name = cellTextFieldName,
                    Value = string.Empty
                };
            }
            return selectedCellTextItem;
        }

        private void SetupCustomDimensionsPOVFromSavedValues()
        {
            // Segments are looked up only while the connection is open.
            if (ConnectionToPass == null || ConnectionToPass.ConnectionState != NetSuiteConnectionState.ApplicationOpen)
                return;

            foreach (DataAdaptorConfigurationRowViewModel customMemberRow in CustomDimensionsCollection)
            {
                string customDimensionName = customMemberRow.DimensionUniqName;
                var customDimensionPathKey = NetSuiteHelper.GetPathConfigKey(NetSuiteDimensionType.CustomSegment, customDimensionName, ConnectionToPass.CustomDimensionMappings);
                string customDimensionPath = DataObject.Configuration.TryGetValue(customDimensionPathKey);
                // A blank or missing saved path skips the row, which keeps whatever the account
                // change selected for it.
                if (string.IsNullOrWhiteSpace(customDimensionPath)) continue;
                CustomNetSuiteMetadataCacheItem item = ConnectionToPass.GetMetaDataCacheItemFromTree(customDimensionPath, customMemberRow.CustomMembersCollection, NetSuiteDimensionType.CustomSegment, customDimensionName);
                // A saved member missing from the tree is rebuilt by the connection from the
                // path's labels, so it still shows.
                customMemberRow.SelectedCustomMember = item ??
                                                       ConnectionToPass.CreateLabelBasedNewMetadatacacheItem(
                                                           customDimensionPath);
            }
        }

        private void SelectTopCustomMembers()
        {
            foreach (DataAdaptorConfigurationRowViewModel customMembersRow in CustomDimensionsCollection)
            {
                customMembersRow.SetTopCustomMember();
            }
        }

        private void SaveAccountPovToDataObject()
        {
            // Both the path and the label are written; a null account stores empty strings in
            // both.
            DataObject.Configuration[NetSuitePov.Account.DataObjectPath] = _selectedAccountItem?.Path ?? string.Empty;
            DataObject.Configuration[NetSuitePov.Account.DataObjectLabel] = _selectedAccountItem?.AccountCacheItem.Label ?? string.Empty;
        }

        private void SaveMappedPovToDataObject(CustomNetSuiteMetadataCacheItem selectedItem, string mappedValue, NetSuitePov pov)
        {
            // A mapped selection with a known mapped value stores an empty path; otherwise the
            // selection's path is stored, or "" for none. For example, a mapped entity with mapped
            // value "X" saves path "" and the mapped-value text as label, while a plain member
            // saves its own path and label.
            DataObject.Configuration[pov.DataObjectPath] = selectedItem == null || !IsMapped(selectedItem) || mappedValue == null ?
                selectedItem?.Path ?? string.Empty : string.Empty;
            DataObject.Configuration[pov.DataObjectLabel] = selectedItem == null ? string.Empty : (IsMapped(selectedItem) ? Resources.NetSuiteDataAdaptorRefreshLinksMappedValueText : selectedItem.MetadataCacheItem.Label);
        }

        private void SaveConnectionPovToDataObject(CustomNetSuiteMetadataCacheItem selectedItem, string defaultItem, NetSuiteConnectionDefaultPov pov)
        {
            // Any non-null default marker stores an empty path, even with an item selected;
            // otherwise the selection's path or "" is stored. The label is the connection-value
            // text for an item carrying the mapped icon, else the item's own label.
            DataObject.Configuration[pov.DataObjectPath] = defaultItem != null ? string.Empty : selectedItem == null ? string.Empty : selectedItem.Path;
            DataObject.Configuration[pov.DataObjectLabel] = selectedItem == null ? string.Empty : (IsMapped(selectedItem) ? Resources.NetSuiteDataAdaptorRefreshLinksConnectionValueText : selectedItem.MetadataCacheItem.Label);
        }

        private static bool IsMapped(CustomNetSuiteMetadataCacheItem selectedItem)
        {
            // Mapped items are recognised only by sharing MappedMember.Icon; the selection must be
            // non-null here.
            return selectedItem.Icon == MappedMember.Icon;
        }

        private void SaveCustomDimensionsToDataObject()
        {
            foreach (DataAdaptorConfigurationRowViewModel customMemberRow in CustomDimensionsCollection)
            {
                string customDimensionName = customMemberRow.DimensionUniqName;
                var customDimensionPathKey = NetSuiteHelper.GetPathConfigKey(NetSuiteDimensionType.CustomSegment, customDimensionName, ConnectionToPass.CustomDimensionMappings);
                var customDimensionLabelKey = NetSuiteHelper.GetLabelConfigKey(NetSuiteDimensionType.CustomSegment, customDimensionName, ConnectionToPass.CustomDimensionMappings);
                // A row with no selection writes empty strings for both its path and its label
                // key.
                DataObject.Configuration[customDimensionPathKey] = customMemberRow.SelectedCustomMember?.Path ?? string.Empty;
                DataObject.Configuration[customDimensionLabelKey] = customMemberRow.SelectedCustomMember?.MetadataCacheItem.Label ?? string.Empty;
            }
        }

        private void SaveCellTextToDataObject()
        {
            if (!UsesCellText) return;
            // A null or default selection is saved as an empty option.
            DataObject.Configuration["CellTextOption"] = SelectedCellTextItem == null || SelectedCellTextItem.IsDefault ? string.Empty : SelectedCellTextItem.Name;
        }

        #region validation accessors

        /// <summary>
        /// Returns no error text for any column name.
        /// </summary>
        public override string this[string columnName] => null;

        protected override IValidator GetValidator()
        {
            // A new validator is built on each call.
            return new NetSuiteDataAdaptorValidator();
        }

        private class NetSuiteDataAdaptorValidator : AbstractValidator<NetSuiteDataAdaptorConfigurationViewModel>
        {
            public NetSuiteDataAdaptorValidator()
            {
                // The connection must be chosen, and IsConnectionValid must then be true, which
                // only a complete GetApplicationData sets.
                RuleFor(vm => vm.SelectedConnection)
                    .NotNull()
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelSelectedConnectionEmptyErrorText)
                    .Must(HaveValidConnection)
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorText);
                // The rule ignores the text itself and reads the flag that ValidateResult set.
                RuleFor(vm => vm.DataAdaptorFetchedValueFormatted)
                    .Must(HaveValidFetchedValue)
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelDataAdaptorFetchedValueErrorText);
                // Account and entity are required. Department, classification and location may be
                // null when the connection's default path resolves in its tree.
                RuleFor(vm => vm.SelectedAccountItem)
                    .NotNull()
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelSelectedAccountItemEmptyMessage)
                    .Must(BeValidAccount)
                    .WithMessage(Resources.NetSuiteSelectedMemberNoLongerExistsError);
                RuleFor(vm => vm.SelectedEntityItem)
                    .NotNull()
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelSelectedEntityItemEmptyMessage)
                    .Must(BeValidEntity)
                    .WithMessage(Resources.NetSuiteSelectedMemberNoLongerExistsError);
                RuleFor(vm => vm.SelectedDepartmentItem)
                    .Must(BeValidDepartment)
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelMemberNoLongerExistMessage);
                RuleFor(vm => vm.SelectedClassificationItem)
                    .Must(BeValidClassification)
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelMemberNoLongerExistMessage);
                RuleFor(vm => vm.SelectedLocationItem)
                    .Must(BeValidLocation)
                    .WithMessage(Resources.NetSuiteDataAdaptorConfigurationViewModelMemberNoLongerExistMessage);
                // Both cell text rules apply only while UsesCellText is true.
                RuleFor(vm => vm.SelectedCellTextItem)
                    .NotNull().WithMessage(Resources.CellTextItemNotSelectedError)
                    .Must(BeValidText).WithMessage(Resources.SelectedCellTextItemNoLongerExistError)
                    .When(vm => vm.UsesCellText);
            }

            private static bool HaveValidConnection(NetSuiteDataAdaptorConfigurationViewModel vm, object connection)
            {
                return vm.IsConnectionValid;
            }

            private static bool HaveValidFetchedValue(NetSuiteDataAdaptorConfigurationViewModel vm, string fetchedValue)
            {
                return vm.IsDataAdaptorFetchedValueValid;
            }

            private static bool BeValidAccount(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteAccountCacheItem selectedAccountItem)
            {
                // A null item, an account Id of -1 or a missing collection fails. Otherwise the
                // item's path must still be found in the loaded account tree.
                if (selectedAccountItem == null || selectedAccountItem.AccountCacheItem.Id == -1 ||
                    vm.AccountItemsCollection == null)
                    return false;
                return vm.ConnectionToPass.GetAccountCacheItemFromTree(selectedAccountItem.Path, vm.AccountItemsCollection) != null;
            }

            private static bool BeNonEmpty(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem)
            {
                return !string.IsNullOrWhiteSpace(selectedItem?.MetadataCacheItem.Label);
            }

            private static bool BeValidLocation(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem)
            {
                return IsValidMember(vm, selectedItem, vm.LocationItemsCollection, NetSuitePov.Location);
            }

            private static bool BeValidClassification(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem)
            {
                return IsValidMember(vm, selectedItem, vm.ClassificationItemsCollection, NetSuitePov.Classification);
            }

            private static bool BeValidDepartment(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem)
            {
                return IsValidMember(vm, selectedItem, vm.DepartmentItemsCollection, NetSuitePov.Department);
            }

            private static bool BeValidEntity(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem)
            {
                // IsValidMapping returns null for an unmapped item. A mapped entity is judged by
                // the connection's check of _mappedEntityValue; an unmapped one must exist in the
                // entity tree.
                bool? validEntityItem = IsValidMapping(vm, selectedItem, NetSuiteMappingDimensionType.Entity, vm._mappedEntityValue);
                return validEntityItem ?? IsValidMember(vm, selectedItem, vm.EntityItemsCollection, NetSuiteDimensionType.Entity);
            }

            private static bool BeValidText(NetSuiteDataAdaptorConfigurationViewModel vm, CellTextInfo cellText)
            {
                // With no cell texts loaded any selection passes; otherwise its name must be among
                // them.
                return (!vm.CellTextItems.Any() || vm.CellTextItems.Any(item => item.Name == cellText.Name));
            }

            private static bool? IsValidMapping(NetSuiteDataAdaptorConfigurationViewModel vm, INetSuiteCacheItem selectedItem, NetSuiteMappingDimensionType mappingDimensionType, string mappedValue)
            {
                return IsMapped(selectedItem) ? vm.ConnectionToPass.IsMappedValueIsValid(mappingDimensionType, mappedValue) : null as bool?;
            }

            private static bool IsMapped(INetSuiteCacheItem item)
            {
                // Null-safe, because the validator's Must rules can pass a null selection.
                return item?.Icon == MappedMember.Icon;
            }

            private static bool IsValidMember(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem, IEnumerable<object> hierarchy,
                NetSuiteConnectionDefaultPov pov)
            {
                if (hierarchy == null) return false;

                string selectedItemPath;
                // A blank selection is checked through the connection's configured default path,
                // read with pov.Path as key. An empty department therefore passes when that
                // default exists in the tree, and a missing default is searched as an empty path.
                if (string.IsNullOrWhiteSpace(selectedItem?.Path))
                {
                    selectedItemPath = vm.ConnectionToPass.Configuration.TryGetValue(pov.Path, out var defaultPath) ? defaultPath : string.Empty;
                }
                else
                    selectedItemPath = selectedItem.Path; 
                
                return vm.ConnectionToPass.GetMetaDataCacheItemFromTree(selectedItemPath, hierarchy, pov.DimensionType, string.Empty) != null;
            }

            private static bool IsValidMember(NetSuiteDataAdaptorConfigurationViewModel vm, CustomNetSuiteMetadataCacheItem selectedItem, IEnumerable<object> hierarchy,
                NetSuiteDimensionType dimensionType)
            {
                // A null item, an Id of -1 or a missing collection fails at once, and a null
                // connection is logged and fails.
                if (selectedItem == null || selectedItem.MetadataCacheItem.Id == -1 || hierarchy == null) return false;
                if (vm.ConnectionToPass == null)
                {
                    Log.Info("ConnectionToPass is null!");
                    return false;
                }
                return vm.ConnectionToPass.GetMetaDataCacheItemFromTree(selectedItem.Path, hierarchy, dimensionType, string.Empty) != null;
            }
        }
        #endregion
    }
}
