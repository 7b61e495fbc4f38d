/*
 * Drives the editor that ties one data object to a OneStream cell. Choosing a connection rebuilds
 * explicit, mapped and POV dimension view models from that connection's hierarchies, preselects
 * members from the data object and fills empty mapped and POV dimensions with placeholders. Each
 * dimension's property changes are forwarded into OnPropertyChanged, so picking a member refreshes
 * placeholders and refetches the value through a cloned data object. Only saving writes the
 * connection id, member paths and fetched value to the real data object. _isInitialized limits
 * LoadData to one build per connection and keeps GetCellData idle until then.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common.Enums;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.GenericDataConnection;
using DataAdaptors.Common.Properties;
using FluentValidation;
using OneStream.Models;
using OneStream.Services;
using Prism.Logging;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Validation;
using TaxonomyData;
using IDataConnectionFactory = OneStream.Services.IDataConnectionFactory<OneStream.Models.OneStreamDataConnection>;
using IMemberResolvingService = OneStream.Services.IMemberResolvingService;

namespace OneStream.SingleDataAdaptorConfiguration
{
    public sealed class SingleDataAdaptorConfigurationViewModel : BaseSingleAdaptorConfigurationViewModel
    {
        private readonly IDataConnectionFactory _dataConnectionFactory;
        private readonly IMappingService _mappingService;
        private readonly IGenericDataObjectFactory _dataObjectFactory;
        private readonly IMemberResolvingService _memberResolvingService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Cleared when the connection changes and set at the end of LoadData; GetCellData returns
        /// early while it is false.
        /// </summary>
        private bool _isInitialized;

        public ObservableCollection<DimensionViewModel> ExplicitDimensions { get; } = new ObservableCollection<DimensionViewModel>();

        public ObservableCollection<MappedDimensionViewModel> MappedDimensions { get; } = new ObservableCollection<MappedDimensionViewModel>();

        public ObservableCollection<PovDimensionViewModel> PovDimensions { get; } = new ObservableCollection<PovDimensionViewModel>();

        protected override string ConnectionType { get; } = typeof(OneStreamConnectionProvider).AssemblyQualifiedName;

        public override string Title { get; } = Properties.Resources.SingleDataAdaptorConfigurationTitle;

        public SingleDataAdaptorConfigurationViewModel(
            global::Services.Presentation.Contracts.IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IDataConnectionFactory dataConnectionFactory,
            IMappingService mappingService,
            IGenericDataObjectFactory dataObjectFactory,
            IMemberResolvingService memberResolvingService,
            ILoggerFacade logger)
                : base(documentEditorState, dataService, validationService, currentDocumentService)
        {
            _dataConnectionFactory = dataConnectionFactory;
            _mappingService = mappingService;
            _dataObjectFactory = dataObjectFactory;
            _memberResolvingService = memberResolvingService;
            _logger = logger;
        }

        private System.Collections.Generic.IEnumerable<DimensionViewModel> AllDimensions
        {
            get
            {
                return ExplicitDimensions.Concat(MappedDimensions).Concat(PovDimensions);
            }
        }

        protected override string GetAdaptorType() => typeof(OneStreamDataAdaptor).FullName;

        public override bool CanShowDialog() => true;

        public override string GetNoSingleEditAvailableMessage()
        {
            return string.Format(Properties.Resources.ConnectionNotAvailableMessage, ConnectionToPass.Name);
        }

        public override string DataObjectLabel
        {
            get
            {
                return AnchorName.StartsWith("Position ") ?
                    DataAdaptors.Common.Properties.Resources.SingleDataAdaptorConfigurationDataObjectLabelDataObjectText :
                    DataAdaptors.Common.Properties.Resources.SingleDataAdaptorConfigurationDataObjectLabelDataObjectNameText;
            }
        }

        public OneStreamDataConnection ConnectionToPass { get; private set; }

        /// <summary>
        /// Writes the current selection to the real data object and stores the last read value,
        /// using the enum label for DPM documents with enumeration or boolean types. The data
        /// object's value is replaced only when the fetched value is valid and differs, and its
        /// rounding adjustment is then reset to 0.
        /// </summary>
        protected override void ExecuteSaveCommand(object parameter)
        {
            AssignConfiguration(DataObject);

            DataObject.AdaptorLastReadValue = Document.IsDPMDocument && HasEnumDataType()
                ? DataAdaptorFetchedEnumValue
                : DataAdaptorFetchedValue;

            if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
            {
                DataObject.Value = DataAdaptorFetchedValue;
                DataObject.RoundingAdjustment = 0;
            }

            RaiseRequestClose(true);
        }

        /// <summary>
        /// Stores the selected connection's id, or an empty string when none is selected, then one
        /// entry per dimension: an empty string when no member is selected or the dimension reports
        /// IsMapped, otherwise the member's backslash-joined Path.
        /// </summary>
        private void AssignConfiguration(IGenericDataObject dataObject)
        {
            GenericDataConnection.SetConnectionId(dataObject, SelectedConnection?.UniqueId ?? string.Empty);

            foreach (var dimension in AllDimensions)
            {
                if (dimension.SelectedMember == null || dimension.IsMapped)
                {
                    dimension.Dimension.Set(dataObject, string.Empty);
                }
                else
                {
                    dimension.Dimension.Set(dataObject, dimension.SelectedMember.Path);
                }
            }
        }

        /// <summary>
        /// Reports no error for any column name; validation runs through GetValidator and the
        /// ValidateAsync calls.
        /// </summary>
        public override string this[string columnName] => null;

        protected override IValidator GetValidator()
        {
            return new SingleDataAdaptorConfigurationViewModelValidator();
        }

        /// <summary>
        /// Also receives events forwarded from the dimension view models, so SelectedMember here
        /// means some dimension's selection changed. Every event, handled or not, is validated
        /// before the base class raises it.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedConnection):
                    // A new connection invalidates the loaded dimensions: the flag is reset so
                    // LoadData rebuilds them, and GetCellData then fetches against the new
                    // connection.
                    ConnectionToPass = _dataConnectionFactory.FromGenericConnection(SelectedConnection);
                    _isInitialized = false;
                    LoadData();
                    GetCellData();
                    break;
                case nameof(DimensionViewModel.SelectedMember):
                    // A cleared mapped or POV selection is refilled with its placeholder before
                    // the value is fetched again.
                    RestoreImplicitValues(ConnectionToPass);
                    GetCellData();
                    break;

                case nameof(DataObject):
                    if (SelectedConnection == null)
                    {
                        // A data object with no connection yet defaults to the first available
                        // one, or stays null if there is none.
                        SelectedConnection = Connections.FirstOrDefault();
                    }

                    break;
            }

            ValidateAsync(e.PropertyName);
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Touches only dimensions with no selected member: mapped ones get a member built from the
        /// mapping service's value for the data object, POV ones a member for the connection's
        /// default path.
        /// </summary>
        private void RestoreImplicitValues(OneStreamDataConnection connection)
        {
            foreach (var dimension in MappedDimensions)
            {
                if (dimension.SelectedMember == null)
                {
                    dimension.SelectedMember = GetDataObjectMappingMember(dimension.Dimension);
                }
            }

            foreach (var dimension in PovDimensions)
            {
                if (dimension.SelectedMember == null)
                {
                    dimension.SelectedMember = GetConnectedItem(dimension.Dimension, connection);
                }
            }
        }

        /// <summary>
        /// Builds the three groups for the selected connection, skipping dimensions that connection
        /// does not have; each view model works on the clone of the hierarchy returned by the
        /// member resolving service and starts with the member that service resolves from the data
        /// object.
        /// </summary>
        private void LoadData()
        {
            if (_isInitialized)
            {
                return;
            }

            ClearDimensions();

            var connection = (OneStreamDataConnection)SelectedConnection;

            foreach (var dimension in OneStreamDimension.MappedDimensions.Where(connection.HasDimension))
            {
                var hierarchy = _memberResolvingService.GetHierarchy(connection, dimension).Clone();
                MappedDimensions.Add(new MappedDimensionViewModel(dimension, dimension.Name, hierarchy)
                {
                    SelectedMember = _memberResolvingService.TryGetMember(hierarchy, DataObject, dimension)
                });
            }

            foreach (var dimension in OneStreamDimension.PovDimensions.Where(connection.HasDimension))
            {
                var hierarchy = _memberResolvingService.GetHierarchy(connection, dimension).Clone();
                PovDimensions.Add(new PovDimensionViewModel(dimension, dimension.Name, hierarchy)
                {
                    SelectedMember = _memberResolvingService.TryGetMember(hierarchy, DataObject, dimension)
                });
            }

            foreach (var dimension in OneStreamDimension.ExplicitDimensions.Where(connection.HasDimension))
            {
                var hierarchy = _memberResolvingService.GetHierarchy(connection, dimension).Clone();
                ExplicitDimensions.Add(new DimensionViewModel(dimension, dimension.Name, hierarchy)
                {
                    SelectedMember = _memberResolvingService.TryGetMember(hierarchy, DataObject, dimension)
                });
            }

            // Placeholders are filled and handlers attached only after all groups exist, so these
            // first assignments are not forwarded into OnPropertyChanged.
            RestoreImplicitValues(connection);

            foreach (var dimension in AllDimensions)
            {
                dimension.PropertyChanged += OnDimensionPropertyChanged;
                dimension.ValidateAllAsync();
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Handlers are detached before clearing so view models from an earlier connection stop
        /// forwarding their changes.
        /// </summary>
        private void ClearDimensions()
        {
            foreach (var dimension in ExplicitDimensions.Concat(MappedDimensions).Concat(PovDimensions))
            {
                dimension.PropertyChanged -= OnDimensionPropertyChanged;
            }

            ExplicitDimensions.Clear();
            MappedDimensions.Clear();
            PovDimensions.Clear();
        }

        private void OnDimensionPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            OnPropertyChanged(args);
        }

        private MemberViewModel GetDataObjectMappingMember(MappedOneStreamDimension dimension)
        {
            var mappingValue = GetMappingValue(dimension);
            return MemberViewModel.CreateDataObjectMappingMember(dimension, mappingValue);
        }

        private MemberViewModel GetConnectedItem(PovOneStreamDimension dimension, OneStreamDataConnection connection)
        {
            return MemberViewModel.CreateConnectionDefaultMember(dimension, dimension.GetPath(connection));
        }

        private MappedValue GetMappingValue(MappedOneStreamDimension dimension)
        {
            return _mappingService.GetMappedValue(dimension.Mapping, DataObject, SelectedConnection, Document);
        }

        /// <summary>
        /// Fetches the cell value for the current selection while leaving the real data object's
        /// configuration untouched: a clone is configured, mapped through the adaptor and read from
        /// the connection. The value is reset first, so a skipped or failed fetch leaves it empty
        /// and invalid.
        /// </summary>
        private void GetCellData()
        {
            if (!_isInitialized)
            {
                return;
            }

            DataAdaptorFetchedValue = string.Empty;
            IsDataAdaptorFetchedValueValid = false;
            // Only a connection whose status is Pass is used; otherwise nothing is fetched.
            IsConnectionValid = SelectedConnection.Status == DataAdaptorStatus.Pass;

            try
            {
                if (IsConnectionValid)
                {
                    // With any dimension in error the fetch is skipped, leaving the value empty
                    // while IsConnectionValid keeps the value just computed.
                    if (ExplicitDimensions.Concat(MappedDimensions).Concat(PovDimensions).All(d => !d.HasErrors))
                    {
                        var dataObject = _dataObjectFactory.Clone(DataObject);
                        AssignConfiguration(dataObject);
                        dataObject = ((OneStreamDataAdaptor)DataService.GetAdaptor(DataObject.AdaptorType)).GetMappedValueDataObjects(dataObject, Document, ConnectionToPass);

                        var value = ConnectionToPass.GetCellData(dataObject);
                        if (!ConnectionToPass.HasError)
                        {
                            // Outside DPM documents an empty numeric result is shown as 0.
                            if (!Document.IsDPMDocument && DataType == DataType.Numeric && string.IsNullOrEmpty(value))
                            {
                                value = "0";
                            }

                            // DPM enumeration and boolean results are matched against the
                            // element's enumeration members: a match with a non-null Value stores
                            // its label for display and its value; otherwise the raw result is
                            // used for both.
                            if (Document.IsDPMDocument && HasEnumDataType())
                            {
                                var matchedValue = GetEnumMember(value);
                                if (matchedValue?.Value != null)
                                {
                                    DataAdaptorFetchedEnumValue = matchedValue.Label;
                                    DataAdaptorFetchedValue = matchedValue.Value;
                                }
                                else
                                {
                                    DataAdaptorFetchedEnumValue = value;
                                    DataAdaptorFetchedValue = value;
                                }
                            }
                            else
                            {
                                DataAdaptorFetchedValue = value;
                            }

                            // Only a result that passes validation is recorded as the data
                            // object's last read value.
                            ValidateResult();
                            if (IsDataAdaptorFetchedValueValid)
                            {
                                DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
                            }
                        }
                        else
                        {
                            // A connection that reports an error after the read is treated like an
                            // invalid connection.
                            SetEmptyValue();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while mapping or reading also clears the value and marks the
                // connection invalid before it is logged.
                SetEmptyValue();
                _logger.Error($"Error occurred when setting the OneStream connection: {e}");
            }

            // Runs whether or not a value was fetched, so validation follows the new result.
            ValidateAllAsync();
        }

        private void SetEmptyValue()
        {
            IsConnectionValid = false;
            IsDataAdaptorFetchedValueValid = false;
            DataAdaptorFetchedValue = string.Empty;
        }

        private bool HasEnumDataType()
        {
            return DataType == DataType.Enumeration || DataType == DataType.Boolean;
        }

        /// <summary>
        /// Sets IsDataAdaptorFetchedValueValid from the fetched result: enumeration and boolean
        /// types validate the raw value, others the formatted one, against the data object's type
        /// and element.
        /// </summary>
        private void ValidateResult()
        {
            // For StringItemType, add a validation error if DataAdaptorFetchedValueFormatted is empty
            if (DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted))
            {
                IsDataAdaptorFetchedValueValid = false;
            }
            else
            {
                var value = HasEnumDataType() ? DataAdaptorFetchedValue : DataAdaptorFetchedValueFormatted;
                var result = ValidationService.ValidateValue(Document.FormatCulture, value, DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);

                IsDataAdaptorFetchedValueValid = result.IsValid;
            }

            // Bindings to the formatted value are refreshed once the result has been checked.
            OnPropertyChanged(nameof(DataAdaptorFetchedValueFormatted));
        }

        /// <summary>
        /// Returns EnumMember.Empty for a missing data object or empty input, null when nothing
        /// matches, else the first member whose Label or Value equals the trimmed input; e.g. input
        /// with spaces around Yes is compared as Yes.
        /// </summary>
        private EnumMember GetEnumMember(string fetchedEnumValue)
        {
            if (DataObject == null || string.IsNullOrEmpty(fetchedEnumValue))
            {
                return EnumMember.Empty;
            }

            var enumerationMembers = ValidationService.GetEnumerationMembers(DataObject.Type, TaxonomyId,
                ElementName, Document.IsDPMDocument);

            var trimmedFetchedValue = fetchedEnumValue.Trim();
            return enumerationMembers.FirstOrDefault(m => m.Label == trimmedFetchedValue || m.Value == trimmedFetchedValue);
        }
    }
}
