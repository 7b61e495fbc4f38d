/*
 * Drives a dialog that picks one cell of an HFM application and binds it to a document data
 * object. Changing SelectedConnection connects through the subclass, loads each dimension's member
 * tree into the item collections, and restores the saved selections from DataObject.Configuration.
 * Every selection setter then calls GetHFMCellData, which copies the current paths onto a clone of
 * DataObject, fetches the cell and validates the result. The _isInitializing flag holds back those
 * fetches while many selections are restored at once, so only one fetch runs at the end. Saving
 * writes paths and labels back, with an empty path for members taken from a mapping or a
 * connection default, and a nested FluentValidation validator checks each selection against the
 * loaded trees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common.Extensions;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Data;
using global::Data.Enums;
using Data.Interfaces;
using EnsureThat;
using FluentValidation;
using HFM.BaseClasses;
using HFM.Data;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using log4net;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using TaxonomyData;
using MappedMember = DataAdaptors.Common.Data.MappedMember;

namespace HFM
{
	/// <summary>
	/// Provides abstract class for getting values from HFM Applications
	/// </summary>
	public abstract class DataAdaptorConfigurationViewModel : BaseSingleAdaptorConfigurationViewModel
	{
		/// <summary>
		/// One logger for the class and its nested validator; it records connection, metadata and
		/// cell-fetch failures.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof(DataAdaptorConfigurationViewModel));
		/// <summary>
		/// Passed to HFMHelper.GetMappedItem to resolve Entity, Year, Period and Value from the
		/// document's mappings; the constructor rejects null.
		/// </summary>
		private readonly IMappingService _mappingService;
		/// <summary>
		/// Its Clone of DataObject receives the current selection paths before each cell fetch, so
		/// DataObject itself is only written by ExecuteSaveCommand.
		/// </summary>
		private readonly IGenericDataObjectFactory _genericDataObjectFactory;

		// data to be filled out
		public ObservableCollection<DataAdaptorConfigurationRowViewModel> CustomDimensionsCollection { get; }
			= new ObservableCollection<DataAdaptorConfigurationRowViewModel>();
		/// <summary>
		/// Each collection holds the root nodes of one dimension's member tree and is refilled by
		/// LoadDimensionItems. GetMetaDataCacheItemFromTree and GetAccountCacheItemFromTree search
		/// these to resolve saved paths and to validate selections.
		/// </summary>
		public ObservableCollection<object> AccountItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> EntityItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> YearItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> PeriodItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> ScenarioItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> ViewItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> ValueItemsCollection { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> IcpItemsCollection { get; } = new ObservableCollection<object>();
		/// <summary>
		/// Cell text options offered by the connection. The item marked IsDefault receives the
		/// cell's plain value, and the first item is the initial choice.
		/// </summary>
		public ObservableCollection<CellTextInfo> CellTextItems { get; } = new ObservableCollection<CellTextInfo>();

		/// <summary>
		/// Getter-only, so each dimension always shows name and description.
		/// </summary>
		public HFMMemberSelectorControlDisplayItemsTypeEnum AccountItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum EntityItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum PeriodItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum YearItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum ScenarioItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum ViewItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum ValueItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
		public HFMMemberSelectorControlDisplayItemsTypeEnum IcpItemDisplayType { get; }
			= HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;

		/// <summary>
		/// Filled through the out parameter of GetMappedItem. When a selection came from a mapping,
		/// save stores an empty path and the validator checks this value with IsMappedValueIsValid.
		/// </summary>
		private string _mappedEntityValue = string.Empty;
		private string _mappedPeriodValue = string.Empty;
		private string _mappedYearValue = string.Empty;
		private string _mappedValueValue = string.Empty;

		/// <summary>
		/// Read by GetHFMCellData. It is true while GetApplicationData or SetupPOVFromSavedValues
		/// assign many selections, because each setter's callback would otherwise start a cell
		/// fetch.
		/// </summary>
		private bool _isInitializing;
		/// <summary>
		/// Raw connection default strings. A GetConnectionDefault*Item call sets one when a null
		/// selection falls back to the default, and the matching setter resets it to null first. A
		/// non-null value at save time means the selection is the default, so an empty path is
		/// stored.
		/// </summary>
		private string _connectionDefaultScenarioItem = string.Empty;
		private string _connectionDefaultViewItem = string.Empty;
		private string _connectionDefaultIcpItem = string.Empty;

		/// <summary>
		/// Set when a non-null cell text item is assigned. OnPropertyChanged fetches for a cell
		/// text change only while this is true, and the flag is cleared after that fetch or after
		/// SetDataAdaptorFetchedValue.
		/// </summary>
		private bool _explicitlySelectedCellTextItem;

		/// <summary>
		/// Live connection built by GetConnection for SelectedConnection. Most members use it
		/// without a null check.
		/// </summary>
		private HFMConnectionBase _connectionToPass;
		private CellTextInfo _selectedCellTextItem;
		/// <summary>
		/// Last result of ConnectionToPass.GetCellData, either a ValueItem or treated as an
		/// HfmPovResult. It is reset to an empty string at the start of each fetch.
		/// </summary>
		private object _cellData;
		/// <summary>
		/// Backing fields for the selections. The setters go through SetAndValidateValue with
		/// GetHFMCellData as the callback.
		/// </summary>
		private CustomHFMAccountCacheItem _selectedAccountItem;
		private CustomHFMMetadataCacheItem _selectedYearItem;
		private CustomHFMMetadataCacheItem _selectedPeriodItem;
		private CustomHFMMetadataCacheItem _selectedScenarioItem;
		private CustomHFMMetadataCacheItem _selectedViewItem;
		private CustomHFMMetadataCacheItem _selectedValueItem;
		private CustomHFMMetadataCacheItem _selectedIcpItem;
		private CustomHFMMetadataCacheItem _selectedEntityItem;

		/// <summary>
		/// The shared services go to the base class; only mappingService is checked here.
		/// </summary>
		protected DataAdaptorConfigurationViewModel(
			IDocumentEditorState documentEditorState, IDataService dataService,
			IValidationService validationService,
			ICurrentDocumentService currentDocumentService,
			IMappingService mappingService,
			IGenericDataObjectFactory genericDataObjectFactory) : base(documentEditorState, dataService,
			validationService, currentDocumentService)
		{
			// EnsureThat throws at construction if no mapping service is given.
			Ensure.That(mappingService, nameof(mappingService)).IsNotNull();
			_mappingService = mappingService;
			_genericDataObjectFactory = genericDataObjectFactory;
		}

		/// <summary>
		/// Connection types the subclass can serve. ConnectToWebServiceAndGetMetaData returns
		/// without connecting for any other type.
		/// </summary>
		public abstract IReadOnlyCollection<string> GetConnectionProviderSupportedConnectionTypes();

		/// <summary>
		/// The subclass builds its concrete connection for the chosen generic connection record.
		/// </summary>
		public abstract HFMConnectionBase GetConnection(IGenericDataConnection conn);

		/// <summary>
		/// The nested validator supplies every rule that IsValid and AreAllDimensionValid rely on.
		/// </summary>
		protected override IValidator GetValidator() => new HfmDataAdaptorValidator();

		/// <summary>
		/// Returns no per-column error text; errors come from the FluentValidation rules.
		/// </summary>
		public override string this[string columnName] => null;

		/// <summary>
		/// Stamps the adaptor type first. With no connection it closes at once and writes no
		/// configuration. Otherwise it writes ConnectionId, the account, custom dimensions, mapped
		/// dimensions, connection-default dimensions and cell text, then the last read value, and
		/// replaces Value only when the fetched value is valid and different.
		/// </summary>
		protected override void ExecuteSaveCommand(object parameter)
		{
			DataObject.AdaptorType = GetAdaptorType();
			if (SelectedConnection == null)
			{
				RaiseRequestClose(true);
				return;
			}
			DataObject.Configuration["ConnectionId"] = SelectedConnection.UniqueId;
			SaveAccountPovToDataObject();
			SaveCustomDimensionsToDataObject();
			SaveMappedPovToDataObject(_selectedEntityItem, _mappedEntityValue, HfmPov.Entity);
			SaveMappedPovToDataObject(_selectedYearItem, _mappedYearValue, HfmPov.Year);
			SaveMappedPovToDataObject(_selectedPeriodItem, _mappedPeriodValue, HfmPov.Period);
			SaveMappedPovToDataObject(_selectedValueItem, _mappedValueValue, HfmPov.Value);
			SaveConnectionPovToDataObject(_selectedScenarioItem, _connectionDefaultScenarioItem, HfmPov.Scenario);
			SaveConnectionPovToDataObject(_selectedViewItem, _connectionDefaultViewItem, HfmPov.View);
			SaveConnectionPovToDataObject(_selectedIcpItem, _connectionDefaultIcpItem, HfmPov.Icp);
			SaveCellTextToDataObject();

			// For enumeration or boolean data in a DPM document, the stored last-read value is the
			// member label from DataAdaptorFetchedEnumValue, while DataAdaptorFetchedValue holds
			// the member value.
			if (Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.Boolean))
			{
				DataObject.AdaptorLastReadValue = DataAdaptorFetchedEnumValue;
			}
			else
			{
				DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
			}
      
			// Value changes only when the fetch passed validation and differs from the current
			// value, and RoundingAdjustment is zeroed along with it.
			if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
			{
				DataObject.Value = DataAdaptorFetchedValue;
				DataObject.RoundingAdjustment = 0;
			}

			// Raising DataObject also raises LastValidValue through the override below.
			OnPropertyChanged(nameof(DataObject));
			RaiseRequestClose(true);
		}

		public HFMConnectionBase ConnectionToPass
		{
			get { return _connectionToPass; }
			// Stores the value and runs validation for this property.
			set { SetAndValidateValue(ref _connectionToPass, value, nameof(ConnectionToPass)); }
		}

		public override string DataObjectLabel
		{
			get
			{
				// The label depends only on the anchor name prefix. For example, "Position 3"
				// picks the DataObjectText resource, and any anchor not starting with "Position "
				// picks DataObjectNameText.
				return !AnchorName.StartsWith("Position ")
					? Resources.HFMDataAdaptorConfigurationViewModelDataObjectLabelDataObjectNameText
					: Resources.HFMDataAdaptorConfigurationViewModelDataObjectLabelDataObjectText;
			}
		}

		public override string Title => Resources.HFMDataAdaptorConfigurationViewModelTitle;

		/// <summary>
		/// Shows the dialog when no connection is chosen yet, or when the chosen connection's
		/// application is open. In any other connection state the dialog is blocked.
		/// </summary>
		public override bool CanShowDialog()
		{
			return SelectedConnection == null || ConnectionToPass?.ConnectionState == HFMConnectionState.ApplicationOpen;
		}

		public bool EnablePOVGroupbox => SelectedConnection != null;

		/// <summary>
		/// Called only when CanShowDialog is false, which needs a non-null SelectedConnection, so
		/// its name is available.
		/// </summary>
		public override string GetNoSingleEditAvailableMessage()
		{
			return string.Format(Resources.HFMDataAdaptorConfigurationViewModelCannotDisplayMessage, SelectedConnection.Name);
		}

		public CustomHFMAccountCacheItem SelectedAccountItem
		{
			get { return _selectedAccountItem; }
			// Every account change triggers a cell fetch, unless initialization is in progress.
			set { SetAndValidateValue(ref _selectedAccountItem, value, GetHFMCellData, nameof(SelectedAccountItem)); }
		}

		public CustomHFMMetadataCacheItem SelectedEntityItem
		{
			get { return _selectedEntityItem; }
			set
			{
				// A null value falls back to the mapped entity, so clearing the selection restores
				// the mapping-derived member and refreshes _mappedEntityValue.
				SetAndValidateValue(ref _selectedEntityItem, value ?? GetMappedEntityItem(), GetHFMCellData, nameof(SelectedEntityItem));
			}
		}

		public CustomHFMMetadataCacheItem SelectedYearItem
		{
			get { return _selectedYearItem; }
			set
			{
				SetAndValidateValue(ref _selectedYearItem, value ?? GetMappedYearItem(), GetHFMCellData,  nameof(SelectedYearItem));
			}
		}

		public CustomHFMMetadataCacheItem SelectedPeriodItem
		{
			get { return _selectedPeriodItem; }
			set
			{
				SetAndValidateValue(ref _selectedPeriodItem, value ?? GetMappedPeriodItem(), GetHFMCellData, nameof(SelectedPeriodItem));
			}
		}

		public CustomHFMMetadataCacheItem SelectedValueItem
		{
			get { return _selectedValueItem; }
			set
			{
				SetAndValidateValue(ref _selectedValueItem, value ?? GetMappedValueItem(), GetHFMCellData, nameof(SelectedValueItem));
			}
		}

		public CustomHFMMetadataCacheItem SelectedScenarioItem
		{
			get { return _selectedScenarioItem; }
			set
			{
				_connectionDefaultScenarioItem = null;
				// The default marker is cleared first, so an explicit choice is saved as its path.
				// A null value calls GetConnectionDefaultScenarioItem, which sets the marker
				// again. For example, picking member X leaves the marker null and save stores X's
				// path; setting null stores the default string and save writes an empty path.
				SetAndValidateValue(ref _selectedScenarioItem, value ?? GetConnectionDefaultScenarioItem(), GetHFMCellData, nameof(SelectedScenarioItem));
			}
		}

		public CustomHFMMetadataCacheItem SelectedViewItem
		{
			get { return _selectedViewItem; }
			set
			{
				_connectionDefaultViewItem = null;
				// Same default-marker handling as SelectedScenarioItem, for the View dimension.
				SetAndValidateValue(ref _selectedViewItem, value ?? GetConnectionDefaultViewItem(), GetHFMCellData, nameof(SelectedViewItem));
			}
		}

		public CustomHFMMetadataCacheItem SelectedIcpItem
		{
			get { return _selectedIcpItem; }
			set
			{
				_connectionDefaultIcpItem = null;
				// Same default-marker handling as SelectedScenarioItem, for the ICP dimension.
				SetAndValidateValue(ref _selectedIcpItem, value ?? GetConnectionDefaultIcpItem(), GetHFMCellData, nameof(SelectedIcpItem));
			}
		}

		public CellTextInfo SelectedCellTextItem
		{
			get { return _selectedCellTextItem; }
			set
			{
				// A null value keeps the current item but still raises the change notification.
				if (value != null)
				{
					_selectedCellTextItem = value;
					_explicitlySelectedCellTextItem = true;
				}
				OnPropertyChanged(nameof(SelectedCellTextItem));
			}
		}

		private CustomHFMMetadataCacheItem GetConnectionDefaultScenarioItem()
		{
			// Keeps the raw default string for SaveConnectionPovToDataObject and returns it
			// wrapped as a display item.
			_connectionDefaultScenarioItem = HFMHelper.GetConnectionDefaultScenarioItem(ConnectionToPass.Configuration);
			return HFMHelper.GetConnectionDefaultFormattedItem(_connectionDefaultScenarioItem);
		}

		private CustomHFMMetadataCacheItem GetConnectionDefaultIcpItem()
		{
			_connectionDefaultIcpItem = HFMHelper.GetConnectionDefaultICPItem(ConnectionToPass.Configuration);
			return HFMHelper.GetConnectionDefaultFormattedItem(_connectionDefaultIcpItem);
		}

		private CustomHFMMetadataCacheItem GetConnectionDefaultViewItem()
		{
			_connectionDefaultViewItem = HFMHelper.GetConnectionDefaultViewItem(ConnectionToPass.Configuration);
			return HFMHelper.GetConnectionDefaultFormattedItem(_connectionDefaultViewItem);
		}

		private CustomHFMMetadataCacheItem GetMappedEntityItem()
		{
			// Records the mapped string in _mappedEntityValue as a side effect.
			return GetMappedItem(MappingIdentifierType.EntityIdentifier, out _mappedEntityValue);
		}

		private CustomHFMMetadataCacheItem GetMappedPeriodItem()
		{
			return GetMappedItem(MappingIdentifierType.PeriodMonth, out _mappedPeriodValue);
		}

		private CustomHFMMetadataCacheItem GetMappedValueItem()
		{
			return GetMappedItem(MappingIdentifierType.UnitValue, out _mappedValueValue);
		}

		private CustomHFMMetadataCacheItem GetMappedYearItem()
		{
			return GetMappedItem(MappingIdentifierType.PeriodYear, out _mappedYearValue);
		}

		private CustomHFMMetadataCacheItem GetMappedItem(MappingIdentifierType mappingType,
			out string mappedValue)
		{
			// The helper resolves the member from the document's mapping for this data object. Its
			// MappedValue is copied out, so save and the validator see the same string.
			var result = HFMHelper.GetMappedItem(mappingType, Document, DataObject, 
				_mappingService, ConnectionToPass);
			mappedValue = result.MappedValue;
			return result;
		}

		private bool AreAllDimensionValid()
		{
			// All eight standard selections must pass their validator rules, matched by property
			// name, and so must every custom dimension row. GetHFMCellData fetches only when this
			// is true.
			return new[]
			{
				nameof(SelectedAccountItem), nameof(SelectedEntityItem),
				nameof(SelectedYearItem), nameof(SelectedPeriodItem), nameof(SelectedValueItem),
				nameof(SelectedScenarioItem), nameof(SelectedViewItem), nameof(SelectedIcpItem)
			}.All(IsValid) && CustomDimensionsCollection.All(d => d.IsValid);
		}

		private IEnumerable<DataAdaptorConfigurationRowViewModel> GetCustomDimensionsHierarchy()
		{
			var result = new List<DataAdaptorConfigurationRowViewModel>();
			const HFMMemberSelectorControlDisplayItemsTypeEnum displayType = HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;

			// Each entry maps a dimension's unique name to its members. It becomes one row with
			// the connection's display name and the ShowNameAndDescription mode.
			var hierarchies = ConnectionToPass.GetCustomDimensionsHierarchy();
			foreach (var customDimHierarchy in hierarchies)
			{
				var customDim = new DataAdaptorConfigurationRowViewModel(this)
				{
					DimensionName = ConnectionToPass.GetDimensionName(customDimHierarchy.Key),
					DimensionUniqName = customDimHierarchy.Key,
					MemberDisplayType = displayType
				};

				customDim.CustomMembersCollection.AddRange(customDimHierarchy.Value);
				result.Add(customDim);
			}
			return result;
		}

		private IGenericDataObject GetMappedValueDataObjects(IGenericDataObject dataObject)
		{
			// The adaptor registered for the object's type resolves mapped values against the
			// document and live connection, and its result is what gets fetched.
			var hfmDataAdaptor = (HFMDataAdaptorBase)DataService.GetAdaptor(dataObject.AdaptorType);
			return hfmDataAdaptor.GetMappedValueDataObjects(dataObject, Document, ConnectionToPass);
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Each case runs before base.OnPropertyChanged raises the event.
			switch (e.PropertyName)
			{
				case nameof(SelectedCellTextItem):
					// A cell text change fetches only when a document and data object exist and
					// the item was set through the setter. The flag is then cleared so a repeat
					// notification does not fetch again.
					if (Document == null || DataObject == null
						|| SelectedCellTextItem == null || !_explicitlySelectedCellTextItem) break;
					GetHFMCellData();
					_explicitlySelectedCellTextItem = false;
					break;
				case nameof(SelectedConnection):
					// The connection stays invalid until GetApplicationData finishes loading every
					// tree. It is then reconnected, loaded and restored from saved values.
					IsConnectionValid = false;
					if (SelectedConnection == null) break;
					ConnectToWebServiceAndGetMetaData();
					SetupPOVFromSavedValues();
					break;
				case nameof(DataObject):
					OnPropertyChanged(nameof(LastValidValue));
					break;
				case nameof(SelectedAccountItem):
					// With metadata present, choosing an account moves each custom dimension to
					// its top member, and clearing the account clears every custom selection.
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
			// Only cell-text adaptors with a connection fill this list. Assigning the first item
			// also sets the explicit-selection flag.
			if (_connectionToPass == null || !UsesCellText) return;
			CellTextItems.Clear();
			CellTextItems.AddRange(_connectionToPass.GetCellTexts());
			SelectedCellTextItem = CellTextItems.First();
		}

		private void SetSelectedCustomMembersToNull()
		{
			foreach (var customMember in CustomDimensionsCollection)
			{
				customMember.SelectedCustomMember = null;
			}
		}

		private void SetupPOVFromSavedValues()
		{

			// If the application is not open, nothing is restored and a single fetch is attempted.
			// It returns early unless every dimension validates.
			if (ConnectionToPass?.ConnectionState != HFMConnectionState.ApplicationOpen)
			{
				GetHFMCellData();
				return;
			}
			// Fetches are suppressed while every selection is restored. The finally block clears
			// the flag even on failure, so the one GetHFMCellData after it can run.
			_isInitializing = true;
			try
			{
				LoadAccoutFromDataObject();
				SetupCustomDimensionsPOVFromSavedValues();

				// Each dimension uses its saved path if present; otherwise it takes the mapping or
				// the connection default.
				SelectedEntityItem = LoadValueFromDataObject(EntityItemsCollection, HfmPov.Entity, GetMappedEntityItem);
				SelectedYearItem = LoadValueFromDataObject(YearItemsCollection, HfmPov.Year, GetMappedYearItem);
				SelectedPeriodItem = LoadValueFromDataObject(PeriodItemsCollection, HfmPov.Period, GetMappedPeriodItem);
				SelectedValueItem = LoadValueFromDataObject(ValueItemsCollection, HfmPov.Value, GetMappedValueItem);
				SelectedScenarioItem = LoadValueFromDataObject(ScenarioItemsCollection, HfmPov.Scenario, GetConnectionDefaultScenarioItem);
				SelectedViewItem = LoadValueFromDataObject(ViewItemsCollection, HfmPov.View, GetConnectionDefaultViewItem);
				SelectedIcpItem = LoadValueFromDataObject(IcpItemsCollection, HfmPov.Icp, GetConnectionDefaultIcpItem);

				LoadCellTextFromDataObject();
			}
			finally
			{
				_isInitializing = false;
			}
			GetHFMCellData();
		}

		private void LoadAccoutFromDataObject()
		{
			// An empty saved path leaves the account selection untouched.
			var accountPath = DataObject.Configuration[HfmPov.Account.DataObjectPath];
			if (string.IsNullOrEmpty(accountPath)) return;

			var account = ConnectionToPass.GetAccountCacheItemFromTree(accountPath, AccountItemsCollection);
			if (account != null)
			{
				SelectedAccountItem = account;
			}
			else
			{
				// A saved account missing from the tree still appears under the last label of its
				// path. BeValidAccount rejects it because the tree lookup fails.
				var label = HFMHelper.GetLabelsFromPath(accountPath).LastOrDefault() ?? string.Empty;
				SelectedAccountItem = new CustomHFMAccountCacheItem("pack://application:,,,/GalveRia.HFM;component/Images/HfmAccount.png")
				{
					Path = accountPath,
					AccountCacheItem = HFMHelper.GetInvalidAccountItem(label)
				};
			}
		}

		private CustomHFMMetadataCacheItem LoadValueFromDataObject(IEnumerable<object> hierarhy, HfmPov pov,
			Func<CustomHFMMetadataCacheItem> getMappedItem)
		{
			// Three outcomes: no saved path gives the fallback item, a path found in the tree
			// gives that node, and an unknown path gives a placeholder with an invalid metadata
			// item.
			string itemPath = DataObject.Configuration[pov.DataObjectPath];
			if (string.IsNullOrEmpty(itemPath))
			{
				return getMappedItem();
			}
			var existingItem = ConnectionToPass.GetMetaDataCacheItemFromTree(itemPath, hierarhy,
				pov.DimensionType, string.Empty);
			if (existingItem != null)
			{
				return existingItem;
			}
			var label = HFMHelper.GetLabelsFromPath(itemPath).LastOrDefault() ?? string.Empty;
			return new CustomHFMMetadataCacheItem(HFMHelper.GetPovDimensionImageSource(pov))
			{
				Path = itemPath,
				MetadataCacheItem = HFMHelper.GetInvalidMetaDataItem(label)
			};
		}

		private void LoadCellTextFromDataObject()
		{
			if (!UsesCellText) return;
			// An empty saved option selects the first cell text item; otherwise the named item is
			// used.
			SelectedCellTextItem = string.IsNullOrEmpty(DataObject.Configuration["CellTextOption"])
					? CellTextItems.First()
					: GetCellTextItem(DataObject.Configuration["CellTextOption"]);
		}

		private CellTextInfo GetCellTextItem(string cellTextFieldName)
		{
			// A saved name no longer offered becomes a placeholder with an empty value.
			// BeValidText then fails because no listed item has that name.
			var matching = CellTextItems.FirstOrDefault(cT => cT.Name == cellTextFieldName);
			if (matching == null)
			{
				matching = new CellTextInfo { Name = cellTextFieldName, Value = string.Empty };
			}
			return matching;
		}

		private void SetupCustomDimensionsPOVFromSavedValues()
		{
			// Custom selections are restored only when the application is open.
			if (ConnectionToPass == null) return;
			if (ConnectionToPass.ConnectionState != HFMConnectionState.ApplicationOpen) return;

			foreach (var dimension in CustomDimensionsCollection)
			{
				var dimUniqName = dimension.DimensionUniqName;
				// The configuration key comes from the dimension's unique name and the
				// connection's custom dimension mappings. The same helper is used when saving.
				var pathKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, dimUniqName,
					ConnectionToPass.CustomDimensionMappings);
				var path = DataObject.Configuration.TryGetValue(pathKey);
				// A blank saved path leaves the row's current selection as it is.
				if (!string.IsNullOrWhiteSpace(path))
				{
					var existingItem = ConnectionToPass
						.GetMetaDataCacheItemFromTree(path, dimension.CustomMembersCollection,
							HFMDimensionType.Custom, dimUniqName);
					// A path not found in the row's members becomes a label-based item instead of
					// null.
					dimension.SelectedCustomMember = existingItem ??
						ConnectionToPass.CreateLabelBasedNewMetadatacacheItem(path);
				}
			}
		}

		private void SelectTopCustomMembers()
		{
			foreach (var customMember in CustomDimensionsCollection)
			{
				customMember.SetTopCustomMember();
			}
		}

		private void SaveAccountPovToDataObject()
		{
			// An absent account stores empty path and label strings rather than leaving stale
			// values.
			DataObject.Configuration[HfmPov.Account.DataObjectPath] = _selectedAccountItem?.Path ?? string.Empty;
			DataObject.Configuration[HfmPov.Account.DataObjectLabel] = _selectedAccountItem?.AccountCacheItem.Label ?? string.Empty;
		}

		private void SaveMappedPovToDataObject(CustomHFMMetadataCacheItem selectedItem, string mappedValue, HfmPov pov)
		{
			// A mapped selection with a recorded mapped value stores an empty path, so the stored
			// configuration does not fix a member. Any other selection stores its own path, or
			// empty when there is none.
			DataObject.Configuration[pov.DataObjectPath] = selectedItem != null &&
			                                               IsMapped(selectedItem) && mappedValue != null
				? string.Empty
				: selectedItem?.Path ?? string.Empty;
			
			// The label is empty for no selection, the mapped-value resource text for a mapped
			// member, and the member's label otherwise.
			DataObject.Configuration[pov.DataObjectLabel] = selectedItem == null
				? string.Empty
				: IsMapped(selectedItem)
					? Resources.HFMDataAdaptorRefreshLinksMappedValueText
					: selectedItem.MetadataCacheItem.Label;
		}
		private void SaveConnectionPovToDataObject(CustomHFMMetadataCacheItem selectedItem, string defaultItem, HfmConnectionDefaultPov pov)
		{
			// A non-null defaultItem means the selection came from the connection default, so the
			// path is stored empty.
			DataObject.Configuration[pov.DataObjectPath] =
				defaultItem != null ? string.Empty
				: selectedItem == null ? string.Empty : selectedItem.Path;

			DataObject.Configuration[pov.DataObjectLabel] = selectedItem == null
				? string.Empty
				: IsMapped(selectedItem)
					? Resources.HFMDataAdaptorRefreshLinksConnectionValueText
					: selectedItem.MetadataCacheItem.Label;
		}

		/// <summary>
		/// A mapped member is recognised only by its icon being MappedMember.Icon.
		/// </summary>
		private static bool IsMapped(CustomHFMMetadataCacheItem selectedItem)
		{
			return selectedItem.Icon == MappedMember.Icon;
		}

		private void SaveCustomDimensionsToDataObject()
		{
			foreach (var dimension in CustomDimensionsCollection)
			{
				var dimUniqName = dimension.DimensionUniqName;
				// Path and label keys are both derived from the dimension's unique name. An empty
				// selection writes empty strings under both.
				var pathKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, dimUniqName, ConnectionToPass.CustomDimensionMappings);
				var labelKey = HFMHelper.GetLabelConfigKey(HFMDimensionType.Custom, dimUniqName, ConnectionToPass.CustomDimensionMappings);
				DataObject.Configuration[pathKey] = dimension.SelectedCustomMember?.Path ?? string.Empty;
				DataObject.Configuration[labelKey] = dimension.SelectedCustomMember?.MetadataCacheItem.Label ?? string.Empty;
			}
		}

		/// <summary>
		/// When false, cell text is not populated, restored or saved.
		/// </summary>
		public abstract bool UsesCellText { get; }

		private void SaveCellTextToDataObject()
		{
			if (!UsesCellText) return;
			// No selection, or the default item, stores an empty option. This is what
			// LoadCellTextFromDataObject reads as "use the first item".
			DataObject.Configuration["CellTextOption"] = SelectedCellTextItem == null || SelectedCellTextItem.IsDefault ?
				string.Empty : SelectedCellTextItem.Name;
		}

		private void GetApplicationData()
		{
			// IsConnectionValid becomes true only after every tree and the custom dimension rows
			// load. An exception is logged and leaves it false, as set by the SelectedConnection
			// handler.
			_isInitializing = true;
			try
			{
				LoadDimensionItems(AccountItemsCollection, HfmPov.Account);
				CustomDimensionsCollection.Clear();
				// Custom rows are rebuilt from scratch, so selections from a previous connection
				// are dropped.
				CustomDimensionsCollection.AddRange(GetCustomDimensionsHierarchy());
				LoadDimensionItems(EntityItemsCollection, HfmPov.Entity);
				LoadDimensionItems(YearItemsCollection, HfmPov.Year);
				LoadDimensionItems(PeriodItemsCollection, HfmPov.Period);
				LoadDimensionItems(ScenarioItemsCollection, HfmPov.Scenario);
				LoadDimensionItems(EntityItemsCollection, HfmPov.Entity);
				LoadDimensionItems(ViewItemsCollection, HfmPov.View);
				LoadDimensionItems(ValueItemsCollection, HfmPov.Value);
				LoadDimensionItems(IcpItemsCollection, HfmPov.Icp);
				// The POV group box reads EnablePOVGroupbox, so it is refreshed once the trees
				// exist.
				OnPropertyChanged(nameof(EnablePOVGroupbox));
				IsConnectionValid = true;
			}
			catch (Exception e)
			{
				Log.ErrorFormat("An exception occurred on getting HFM application data for connection '{0}'\n{1}",
					ConnectionToPass.Name, e);
			}
			_isInitializing = false;
		}

		private void LoadDimensionItems(Collection<object> itemsCollection, HfmPov hfmPov)
		{
			// Each tree is requested from its root, passing an empty string, and replaces the
			// previous items.
			itemsCollection.Clear();
			var items = ConnectionToPass.GetTree(hfmPov.DimensionType, string.Empty);
			itemsCollection.AddRange(items);
		}

		private void ConnectToWebServiceAndGetMetaData()
		{
			// Clearing the fetched value first means a failed or skipped connection shows no stale
			// value.
			DataAdaptorFetchedValue = string.Empty;
			if (SelectedConnection == null ||
				!GetConnectionProviderSupportedConnectionTypes().Contains(SelectedConnection.ConnectionType)) return;
			try
			{
				ConnectionToPass = GetConnection(SelectedConnection);
				// Cell text options load before the open-state check, so they exist even when the
				// application is not open.
				PopulateCellTextItems();
				if (ConnectionToPass.ConnectionState == HFMConnectionState.ApplicationOpen)
				{
					GetApplicationData();
				}
			}
			catch (Exception ex)
			{
				// Any failure while connecting or loading marks the connection invalid.
				Log.Error($"An exception during establishing connection to server and get metadata : {ex}");
				IsConnectionValid = false;
			}
		}

		private void ValidateResult()
		{
			// A string item with an empty formatted value is invalid outside DPM documents,
			// without consulting the validation service.
			if (DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted) && !Document.IsDPMDocument)
			{
				IsDataAdaptorFetchedValueValid = false;
				ValidateAsync(nameof(DataAdaptorFetchedValueFormatted));
				return;
			}
			// Enumeration and boolean data validate the raw value; other types validate the
			// formatted text.
			var textToValidate = DataType == DataType.Enumeration || DataType == DataType.Boolean ? DataAdaptorFetchedValue : DataAdaptorFetchedValueFormatted;
			var result = ValidationService.ValidateValue(Document.FormatCulture, textToValidate,
				DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);
			// The formatted value can be blank while the raw value is not, such as an unknown
			// enumeration value. That case is forced invalid, whatever the service result.
			if (string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted) && !string.IsNullOrWhiteSpace(DataAdaptorFetchedValue))
			{
				// IMPORTANT: this prevents invalid Enum values from being shown as valid, they are showing as blank!
				IsDataAdaptorFetchedValueValid = false;
			}
			else
			{
				IsDataAdaptorFetchedValueValid = result.IsValid;
			}
			ValidateAsync(nameof(DataAdaptorFetchedValueFormatted));
		}

		internal void GetHFMCellData()
		{
			// Returns while selections are being restored; the restore code makes one call itself
			// afterwards.
			if (_isInitializing) return;
			_cellData = string.Empty;
			try
			{
				// The value is reset and marked valid before the checks, so an incomplete
				// selection shows an empty value without an error.
				DataAdaptorFetchedValue = string.Empty;
				IsDataAdaptorFetchedValueValid = true;

				if (DataObject == null || !AreAllDimensionValid()) return;
				Log.Debug("Getting HFM Cell Data");

				_cellData = ConnectionToPass.GetCellData(CreateCompleteDataObject());
				SetDataAdaptorFetchedValue();

			}

			catch (Exception e)
			{
				// Any fetch failure leaves an empty, invalid value.
				Log.Error($"An exception during getting cell data : {e}");
				DataAdaptorFetchedValue = string.Empty;
				IsDataAdaptorFetchedValueValid = false;
			}
		}

		private IGenericDataObject CreateCompleteDataObject()
		{
			// The clone receives every current selection path, so DataObject stays unchanged until
			// save.
			var dataObj = _genericDataObjectFactory.Clone(DataObject);

			dataObj.Configuration["ConnectionId"] = SelectedConnection.UniqueId;
			dataObj.Configuration[HfmPov.Account.DataObjectPath] = _selectedAccountItem?.Path ?? string.Empty;
			AssignCustomDimensionPathsToDataObject(dataObj);
			SetMappedValue(dataObj, HfmPov.Year, _selectedYearItem);
			SetMappedValue(dataObj, HfmPov.Period, _selectedPeriodItem);
			SetMappedValue(dataObj, HfmPov.Value, _selectedValueItem);
			SetMappedValue(dataObj, HfmPov.Entity, _selectedEntityItem);
			SetConnectionDefaultValue(dataObj, HfmPov.Scenario, _selectedScenarioItem);
			SetConnectionDefaultValue(dataObj, HfmPov.View, _selectedViewItem);
			SetConnectionDefaultValue(dataObj, HfmPov.Icp, _selectedIcpItem);

			// The adaptor then resolves mapped values on the filled clone before it is fetched.
			return GetMappedValueDataObjects(dataObj);
		}

		private void SetMappedValue(IGenericDataObject dataObject, HfmPov pov, CustomHFMMetadataCacheItem selectedItem)
		{
			// Unlike SaveMappedPovToDataObject, this always writes the member's path, even for a
			// mapped member, because the fetch needs a concrete member.
			dataObject.Configuration[pov.DataObjectPath] = selectedItem?.Path ?? string.Empty;
		}

		private void SetConnectionDefaultValue(IGenericDataObject dataObject, HfmConnectionDefaultPov pov, CustomHFMMetadataCacheItem selectedItem)
		{
			// The key is written only when the selection differs from the connection's configured
			// default, or is null. For example, with default path P, selecting P keeps the clone's
			// copied value, while selecting Q writes Q.
			if (selectedItem == null || SelectedConnection.Configuration[pov.Path] != selectedItem.Path)
			{
				dataObject.Configuration[pov.DataObjectPath] = selectedItem?.Path ?? string.Empty;
			}
		}

		private void SetDataAdaptorFetchedValue()
		{
			// The value is marked invalid until ValidateResult decides.
			IsDataAdaptorFetchedValueValid = false;
			string valueToValidate;
			if (_cellData is ValueItem)
			{
				valueToValidate = ((ValueItem)_cellData).FormattedValue;
			}
			else
			{
				// A non-ValueItem result carries the plain value plus cell texts. The value for
				// the selected cell text item is used, and the explicit-selection flag is cleared.
				var povResult = _cellData as HfmPovResult;
				valueToValidate = UpdateCellTextItemsAndGetSelectedCellTextValue(povResult, SelectedCellTextItem).ActualValue;
				_explicitlySelectedCellTextItem = false;
			}

			// Outside DPM documents, a blank fetch for Text data is replaced by "0" before
			// validation.
			if (!Document.IsDPMDocument && DataType == DataType.Text && string.IsNullOrWhiteSpace(valueToValidate))
			{
				valueToValidate = "0";
			}
			if (Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.Boolean))
			{
				// The trimmed fetched text may match either a member's label or its value. For
				// example, " Yes " matching a member's label shows that label and stores the
				// member's value; no match keeps the raw text for both.
				var eMember = GetEnumMember(valueToValidate);
				if (eMember?.Value != null)
				{
					DataAdaptorFetchedEnumValue = eMember.Label;
					DataAdaptorFetchedValue = eMember.Value;
				}
				else
				{
					DataAdaptorFetchedEnumValue = valueToValidate;
					DataAdaptorFetchedValue = valueToValidate;
				}
			}
      else
		  {
			  DataAdaptorFetchedValue = valueToValidate;
		  }
			ValidateResult();
		}

		private ValueItem UpdateCellTextItemsAndGetSelectedCellTextValue(
			HfmPovResult cellTextResult, CellTextInfo selectedCellTextItem)
		{
			var selectedValue = new ValueItem();
			// The default item always gets the cell's plain value. Named items get their matching
			// cell text, and result texts with no listed item are skipped.
			CellTextItems.First(itm => itm.IsDefault).Value = cellTextResult.Value.ActualValue;

			foreach (var cellText in cellTextResult.CellTexts)
			{
				var matching = CellTextItems.FirstOrDefault(cell => cell.Name == cellText.Name);
				if (matching == null)
				{
					continue;
				}
				matching.Value = cellText.Value;
				if (selectedCellTextItem.Name == matching.Name)
				{
					selectedValue.ActualValue = cellText.Value;
				}
			}
			// For the default item the whole plain ValueItem is returned. For a name absent from
			// the result, the returned ValueItem keeps its initial empty state.
			if (selectedCellTextItem.IsDefault)
			{
				selectedValue = cellTextResult.Value;
			}
			return selectedValue;
		}

		private void AssignCustomDimensionPathsToDataObject(IGenericDataObject dataObj)
		{
			foreach (var customDimension in CustomDimensionsCollection)
			{
				var pathKey = HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, customDimension.DimensionUniqName, 
					ConnectionToPass.CustomDimensionMappings);
				// A row with no selection writes an empty path, so the clone never keeps a stale
				// custom path.
				dataObj.Configuration[pathKey] = customDimension.SelectedCustomMember == null ? string.Empty : 
					customDimension.SelectedCustomMember.Path;
			}
		}

		private TaxonomyData.EnumMember GetEnumMember(string enumValueFetchedFromExcel)
		{
			// A missing data object or empty text returns EnumMember.Empty; otherwise the result
			// is null when nothing matches, which is why the caller tests eMember?.Value.
			if (DataObject == null || string.IsNullOrEmpty(enumValueFetchedFromExcel)) return EnumMember.Empty;

			var enumMembers = ValidationService.GetEnumerationMembers(DataObject.Type, TaxonomyId,
				ElementName, Document.IsDPMDocument);
			return enumMembers.FirstOrDefault(mem => mem.Label == enumValueFetchedFromExcel.Trim() ||
			                                         mem.Value == enumValueFetchedFromExcel.Trim());
		}

		/// <summary>
		/// Validates data adaptor configuration.
		/// </summary>
		private class HfmDataAdaptorValidator : AbstractValidator<DataAdaptorConfigurationViewModel>
		{
			/// <summary>
			/// Each selection rule first requires a value, then checks it against the loaded trees.
			/// Scenario, View and ICP are checked for a non-empty label instead of null, and cell
			/// text must name a listed item.
			/// </summary>
			public HfmDataAdaptorValidator()
			{
				RuleFor(vm => vm.SelectedConnection).NotNull().WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedConnectionEmptyErrorText)
					.Must(HaveValidConnection).WithMessage(
						Resources.HFMDataAdaptorConfigurationViewModelSelectedConnectionNotValidErrorText);
				RuleFor(vm => vm.DataAdaptorFetchedValueFormatted).Must(HaveValidFetchedValue).WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelDataAdaptorFetchedValueErrorText);
				RuleFor(vm => vm.SelectedAccountItem).NotNull().WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedAccountItemEmptyMessage)
					.Must(BeValidAccount).WithMessage(Resources.HfmSelectedMemberNoLongerExistsError);
				RuleFor(vm => vm.SelectedEntityItem).NotNull().WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedEntityItemEmptyMessage)
					.Must(BeValidEntity).WithMessage(Resources.HfmSelectedMemberNoLongerExistsError);
				RuleFor(vm => vm.SelectedYearItem).NotNull().WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedYearItemEmptyMessage)
					.Must(BeValidYear).WithMessage(Resources.HfmSelectedMemberNoLongerExistsError);
				RuleFor(vm => vm.SelectedPeriodItem).NotNull().WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedPeriodItemEmptyMessage)
					.Must(BeValidPeriod).WithMessage(Resources.HfmSelectedMemberNoLongerExistsError);
				RuleFor(vm => vm.SelectedValueItem).NotNull().WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedValueItemEmptyMessage)
					.Must(BeValidValue).WithMessage(Resources.HfmSelectedMemberNoLongerExistsError);
				RuleFor(vm => vm.SelectedScenarioItem).Must(BeNonEmpty).WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedScenarioItemEmptyMessage)
					.Must(BeValidScenario).WithMessage(Resources.HFMDataAdaptorConfigurationViewModelMemberNoLongerExistMessage);
				RuleFor(vm => vm.SelectedViewItem).Must(BeNonEmpty).WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedViewItemEmptyMessage)
					.Must(BeValidView).WithMessage(Resources.HFMDataAdaptorConfigurationViewModelMemberNoLongerExistMessage);
				RuleFor(vm => vm.SelectedIcpItem).Must(BeNonEmpty).WithMessage(
					Resources.HFMDataAdaptorConfigurationViewModelSelectedIcpItemEmptyMessage)
					.Must(BeValidIcp).WithMessage(Resources.HFMDataAdaptorConfigurationViewModelMemberNoLongerExistMessage);
				RuleFor(vm => vm.SelectedCellTextItem).NotNull().WithMessage(
					Resources.CellTextItemNotSelectedError).Must(BeValidText).WithMessage(Resources.SelectedCellTextItemNoLongerExistError);
			}

			/// <summary>
			/// Uses the flag set by GetApplicationData after every tree loads.
			/// </summary>
			private static bool HaveValidConnection(DataAdaptorConfigurationViewModel vm, object value) => vm.IsConnectionValid;

			/// <summary>
			/// Uses the result recorded by ValidateResult or GetHFMCellData.
			/// </summary>
			private static bool HaveValidFetchedValue(DataAdaptorConfigurationViewModel vm, object value)
				=> vm.IsDataAdaptorFetchedValueValid;

			private static bool BeValidAccount(DataAdaptorConfigurationViewModel vm, CustomHFMAccountCacheItem selectedAccountItem)
			{
				// An account needs an Id other than -1 and must still be found in the account tree
				// under its path.
				return selectedAccountItem != null && selectedAccountItem.AccountCacheItem.Id != -1
					&& vm.AccountItemsCollection != null
					&& vm.ConnectionToPass.GetAccountCacheItemFromTree(selectedAccountItem.Path, vm.AccountItemsCollection) != null;
			}

			private static bool BeNonEmpty(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				// A null item or a blank label fails.
				var label = selectedItem?.MetadataCacheItem.Label;
				return !string.IsNullOrWhiteSpace(label);
			}

			private static bool BeValidScenario(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				// Scenario, View and ICP use the HfmConnectionDefaultPov overload, which accepts
				// an empty path as the connection default.
				return IsValidMember(vm, selectedItem, vm.ScenarioItemsCollection, HfmPov.Scenario);
			}

			private static bool BeValidView(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				return IsValidMember(vm, selectedItem, vm.ViewItemsCollection, HfmPov.View);
			}

			private static bool BeValidIcp(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				return IsValidMember(vm, selectedItem, vm.IcpItemsCollection, HfmPov.Icp);
			}

			private static bool BeValidEntity(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				// A mapped entity is judged by its mapping. IsValidMapping returns null for an
				// unmapped item, which falls through to the tree lookup; Year, Period and Value
				// below work the same way.
				var valid = IsValidMapping(vm, selectedItem, HFMMappingDimensionType.Entity, vm._mappedEntityValue);
				return valid ?? IsValidMember(vm, selectedItem, vm.EntityItemsCollection, HFMDimensionType.Entity);
			}

			private static bool BeValidYear(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				var valid = IsValidMapping(vm, selectedItem, HFMMappingDimensionType.Year, vm._mappedYearValue);
				return valid ?? IsValidMember(vm, selectedItem, vm.YearItemsCollection, HFMDimensionType.Year);
			}

			private static bool BeValidPeriod(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				var valid = IsValidMapping(vm, selectedItem, HFMMappingDimensionType.Period, vm._mappedPeriodValue);
				return valid ?? IsValidMember(vm, selectedItem, vm.PeriodItemsCollection, HFMDimensionType.Period);
			}

			private static bool BeValidValue(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem)
			{
				var valid = IsValidMapping(vm, selectedItem, HFMMappingDimensionType.Value, vm._mappedValueValue);
				return valid ?? IsValidMember(vm, selectedItem, vm.ValueItemsCollection, HFMDimensionType.Value);
			}

			private static bool BeValidText(DataAdaptorConfigurationViewModel vm, CellTextInfo cellText)
			{
				// An empty option list always passes, as with adaptors that do not use cell text.
				// Otherwise the selected name must appear in the list.
				return  !vm.CellTextItems.Any() || vm.CellTextItems.Any(item => item.Name == cellText.Name);
			}

			private static bool? IsValidMapping(DataAdaptorConfigurationViewModel vm, IHFMCacheItem selectedItem,
				HFMMappingDimensionType mappingDimensionType, string mappedValue)
			{
				// Tri-state result: null means "not mapped, check the tree", and true or false is
				// the connection's verdict on the mapped value.
				if (!IsMapped(selectedItem)) return null;
				return vm.ConnectionToPass.IsMappedValueIsValid(mappingDimensionType, mappedValue);
			}

			private static bool IsMapped(IHFMCacheItem item)
			{
				return item.Icon == MappedMember.Icon;
			}

			private static bool IsValidMember(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem,
				IEnumerable<object> hierarchy, HfmConnectionDefaultPov pov)
			{
				if (selectedItem == null || hierarchy == null) return false;
				// An empty path means the item came from the connection default, so the configured
				// default path for this dimension is looked up instead.
				var path = string.IsNullOrWhiteSpace(selectedItem.Path) ? 
					vm.ConnectionToPass.Configuration[pov.Path] : selectedItem.Path;
				var member = vm.ConnectionToPass.GetMetaDataCacheItemFromTree(path, hierarchy,
					pov.DimensionType, string.Empty);
				return member != null;
			}

			private static bool IsValidMember(DataAdaptorConfigurationViewModel vm, CustomHFMMetadataCacheItem selectedItem,
				IEnumerable<object> hierarchy, HFMDimensionType dimensionType)
			{
				// Placeholders with Id -1, built for members missing from the tree, always fail,
				// as does a missing hierarchy or connection.
				if (selectedItem == null || selectedItem.MetadataCacheItem.Id == -1 || hierarchy == null) return false;
				if (vm.ConnectionToPass == null)
				{
					Log.Info("ConnectionToPass is null!");
					return false;
				}
				var member = vm.ConnectionToPass.GetMetaDataCacheItemFromTree(selectedItem.Path, hierarchy, dimensionType, string.Empty);
				return member != null;
			}
		}
	}
}
