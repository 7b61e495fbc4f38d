/*
 * Links one tagged anchor's data object to a chosen report variable, which is kept as XML in the
 * data object's Configuration["Variable"] entry and converted to and from objects by the factory.
 * Choosing a variable raises a change event. The overridden OnPropertyChanged then copies the
 * variable's value into LastReadValue, validates it against the anchor's first tag, writes it into
 * DataObject.Value on a pass and asks the parent to update the anchor. For DPM documents with
 * Enumeration or QName data, GetEnumMember translates between enumeration labels and values:
 * labels go to the displayed read value, and values are validated and stored. Change events from
 * the data object are passed on as SourceValue and LastReadValue notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using Common.Enums;
using Common.Extensions;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using EnsureThat;
using TaxonomyData;
using Services.Contracts.ReportVariables;
using Services.Contracts.Validation;
using Services.Properties;

namespace Services.ReportVariables
{
    public class ReportVariableMultiAdaptorRowViewModel : ViewModel, IProcessableRow
    {
        /// <summary>
        /// Provides the document (IsDPMDocument, XbrlTags, FormatCulture), the variable list used
        /// to parse stored XML, the variable hierarchy and the anchor update trigger; the
        /// constructor rejects null.
        /// </summary>
        private readonly ReportVariableMultiAdaptorConfigurationViewModel _parent;
        private readonly IValidationService _validationService;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        /// <summary>
        /// ValidateRow and the SelectedVariable handler write this field directly, so those writes
        /// raise no LastReadValueValid notification; only the property setter does.
        /// </summary>
        private bool _lastReadValueValid;
        private string _containerName;
        private IGenericDataObject _dataObject;
        private string _elementName;
        private DataType _dataType;
        private string _taxonomyId;
        private IReportVariable _selectedVariable;
        private DataAdaptorStatus _status;
        /// <summary>
        /// For DPM Enumeration or QName rows, this holds the enumeration value, not the label, of
        /// the last matched read value; it is what gets validated and stored in DataObject.Value.
        /// </summary>
        private string _lastReadEnumValue;

        public ITagAnchor Anchor { get; set; }

        public string AnchorIndex { get; set; }

        public string TablePosition { get; set; }

        /// <summary>
        /// Anchor must be assigned before this is read, since the getter dereferences it.
        /// </summary>
        public string AnchorId => Anchor.Id;

        public string ContainerName
        {
            get { return _containerName; }
            set
            {
                _containerName = value;
                OnPropertyChanged(nameof(ContainerName));
            }
        }

        public string Position
        {
            get
            {
                // DPM documents show the table position; other documents show the resource prefix
                // followed by AnchorIndex, for example the prefix then "3" when AnchorIndex is
                // "3".
                return _parent == null || _parent.Document.IsDPMDocument
                    ? TablePosition
                    : $"{Resources.ReportVariableMultiAdaptorRowViewModelPosition} {AnchorIndex}";
            }
        }

        public IGenericDataObject DataObject
        {
            get { return _dataObject; }
            // The old object is unsubscribed before the new one is subscribed, so only the current
            // object's changes reach this row and a handler is never added twice to one object.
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
                // Raising this notification makes the OnPropertyChanged override reload
                // ReportVariables from the parent.
                OnPropertyChanged(nameof(DataObject));
            }
        }

        public string ElementName
        {
            get { return _elementName; }
            set
            {
                _elementName = value;
                OnPropertyChanged(nameof(ElementName));
            }
        }

        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
                OnPropertyChanged(nameof(DataType));
            }
        }

        public string TaxonomyId
        {
            get { return _taxonomyId; }
            set
            {
                _taxonomyId = value;
                OnPropertyChanged(nameof(TaxonomyId));
            }
        }

        public IReportVariable SelectedVariable
        {
            get
            {
                // The XML stored in the configuration is treated as the source of truth: the
                // cached variable is parsed again whenever it is missing or its XML no longer
                // matches the stored XML.
                if (_selectedVariable == null ||
                    (_selectedVariable != null &&
                     _reportVariablesFactory.ToXml(_selectedVariable) !=
                     DataObject.Configuration["Variable"]))
                {
                    if (DataObject != null &&
                        !string.IsNullOrEmpty(
                            DataObject.Configuration["Variable"]))
                    {
                        // The stored XML is parsed against the parent's list without the manual
                        // entry. If the stored XML is empty, the cached variable, possibly null,
                        // is returned unchanged.
                        _selectedVariable =
                            _reportVariablesFactory.FromXml(
                                DataObject.Configuration["Variable"],
                                _parent.GetReportVariables(false));
                    }
                }
                return _selectedVariable;
            }
            set
            {
                // A null value changes nothing but the notification below, so the row keeps its
                // earlier selection.
                if (value != null)
                {
                    _selectedVariable = value;
                    // For DPM enumeration rows, the XML is stored only when the variable's value
                    // matches an enumeration member. If it does not match, only the cache changes,
                    // and the next get sees differing XML and reloads the stored variable.
                    if (_parent.Document.IsDPMDocument &&
                        (DataType == DataType.Enumeration || DataType == DataType.QName))
                    {
                        var member = GetEnumMember(_selectedVariable.Value);
                        if (member != null && member.Value != null)
                        {
                            DataObject.Configuration["Variable"] = _reportVariablesFactory.ToXml(value);
                        }
                    }
                    else
                    {
                        DataObject.Configuration["Variable"] = _reportVariablesFactory.ToXml(value);
                    }
                }
                // This notification runs the validate-and-store path in OnPropertyChanged.
                OnPropertyChanged(nameof(SelectedVariable));
            }
        }

        public DataAdaptorStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string LastReadEnumValue
        {
            get { return _lastReadEnumValue; }
            set
            {
                _lastReadEnumValue = value;
                OnPropertyChanged(nameof(LastReadEnumValue));
            }
        }

        public string LastReadValue
        {
            // The getter reads the data object directly, so DataObject must be set before this is
            // read.
            get { return DataObject.AdaptorLastReadValue; }
            set
            {
                if (DataObject != null)
                {
                    // For DPM enumeration rows, the input may be a label or a value. For example,
                    // with a member whose Label is "Yes" and Value is "y", setting either "Yes" or
                    // "y" stores "y" in LastReadEnumValue and "Yes" in AdaptorLastReadValue. Input
                    // that matches no member leaves both unchanged.
                    if (_parent.Document.IsDPMDocument &&
                        (DataType == DataType.Enumeration || DataType == DataType.QName))
                    {
                        var member = GetEnumMember(value);
                        if (member != null && member.Label != null)
                        {
                            LastReadEnumValue = member.Value;
                            DataObject.AdaptorLastReadValue = member.Label;
                        }
                    }
                    else
                    {
                        DataObject.AdaptorLastReadValue = value;
                    }
                }
                // This is raised even when DataObject is null or nothing matched.
                OnPropertyChanged(nameof(LastReadValue));
            }
        }

        public bool LastReadValueValid
        {
            get { return _lastReadValueValid; }
            set
            {
                _lastReadValueValid = value;
                OnPropertyChanged(nameof(LastReadValueValid));
            }
        }

        public string SourceValue
        {
            get
            {
                if (DataObject != null)
                {
                    // DPM enumeration rows show the member's label and show an empty string when
                    // the stored value matches no member.
                    if (_parent.Document.IsDPMDocument &&
                        (DataType == DataType.Enumeration || DataType == DataType.QName))
                    {
                        var member = GetEnumMember(DataObject.Value);
                        if (member != null && member.Label != null)
                        {
                            return member.Label;
                        }
                        return string.Empty;
                    }
                    return DataObject.Value;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Holds hierarchy items from the parent and is typed as object; UpdateVariables refills
        /// it.
        /// </summary>
        public ObservableCollection<object> ReportVariables { get; } = new ObservableCollection<object>();

        public ReportVariableMultiAdaptorRowViewModel(ReportVariableMultiAdaptorConfigurationViewModel parent,
            IValidationService validationService, IReportVariablesFactory reportVariablesFactory)
        {
            Ensure.That(parent, nameof(parent)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();

            _parent = parent;
            _validationService = validationService;
            _reportVariablesFactory = reportVariablesFactory;
        }

        /// <summary>
        /// Brings the read value into line with the selected variable, or with an empty string when
        /// none is selected, then validates it and writes it into DataObject.Value only when
        /// validation passes.
        /// </summary>
        internal void ValidateRow()
        {
            // The field is reset first, so any result other than Pass leaves the row marked
            // invalid.
            _lastReadValueValid = false;
            if (SelectedVariable != null)
            {
                if (LastReadValue != SelectedVariable.Value)
                {
                    LastReadValue = SelectedVariable.Value;
                }
            }
            else
            {
                LastReadValue = string.Empty;
            }
            // A local copy holds the enumeration value, so LastReadValue keeps the label for
            // display while validation and storage use the value.
            var lastReadValue = LastReadValue;
            if (_parent.Document.IsDPMDocument &&
                (DataType == DataType.Enumeration || DataType == DataType.QName))
            {
                var member = GetEnumMember(lastReadValue);
                if (member != null && member.Value != null)
                {
                    lastReadValue = member.Value;
                }
            }
            Status = ValidateAndGetDataAdaptorStatus(lastReadValue);
            if (Status == DataAdaptorStatus.Pass)
            {
                if (DataObject.Value != LastReadValue)
                {
                    DataObject.Value = lastReadValue;
                }
                _lastReadValueValid = true;
            }
        }

        private EnumMember GetEnumMember(string valueToLookFor)
        {
            // Returns EnumMember.Empty when there is no data object or no input. Otherwise it
            // returns the first member, in service order, whose Label or Value equals the trimmed
            // input, or the default when none matches; callers check the result against null.
            return DataObject == null || string.IsNullOrEmpty(valueToLookFor)
                ? EnumMember.Empty
                : _validationService.GetEnumerationMembers(DataObject.Type, TaxonomyId, ElementName,
                    _parent.Document.IsDPMDocument).FirstOrDefault(
                        m =>
                            m.Label == valueToLookFor.Trim() || m.Value == valueToLookFor.Trim());
        }

        internal DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue)
        {
            var status = DataAdaptorStatus.Fail;
            // Only the anchor's first tag decides the element and taxonomy for validation; with no
            // tags, both are passed as empty strings. Anchor must not be null.
            var firstTagId = Anchor.Tags.FirstOrDefault();
            var elementName = string.Empty;
            var taxonomyId = string.Empty;
            if (firstTagId != null)
            {
                var tag = _parent.Document.XbrlTags.Find(firstTagId);
                elementName = tag.ElementName;
                taxonomyId = tag.TaxonomyId;
            }

            // The document's format culture, the data object's type and the DPM flag go to the
            // validation service, and only IsValid is used; any invalid result gives Fail, never
            // Unvalidated.
            var validationResult = _validationService.ValidateValue(_parent.Document.FormatCulture, lastReadValue,
                DataObject.Type, elementName, taxonomyId, _parent.Document.IsDPMDocument);
            if (validationResult.IsValid)
            {
                status = DataAdaptorStatus.Pass;
            }
            return status;
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base notification and all follow-up work run inside Dispatcher.Invoke, which
            // waits for the delegate to finish. Notifications raised inside it, such as Status,
            // run the same override again, nested.
            Dispatcher.Invoke(() =>
            {
                base.OnPropertyChanged(e);
                switch (e.PropertyName)
                {
                    case nameof(DataObject):
                        // A new data object means the variable list is rebuilt from the parent.
                        UpdateVariables();
                        break;
                    case nameof(SelectedVariable):
                        if (SelectedVariable != null)
                        {
                            // Status stays Unvalidated when the data object already holds the selected
                            // value, since no revalidation happens then.
                            Status = DataAdaptorStatus.Unvalidated;
                            if (DataObject.Value != SelectedVariable.Value)
                            {
                                // Setting LastReadValue fills LastReadEnumValue for DPM
                                // enumeration rows, which is then validated. If the value matches
                                // no member, the earlier LastReadEnumValue is what gets validated.
                                LastReadValue = SelectedVariable.Value;
                                Status = ValidateAndGetDataAdaptorStatus(
                                    _parent.Document.IsDPMDocument && (DataType == DataType.QName ||
                                                                      DataType == DataType.Enumeration)
                                        ? LastReadEnumValue
                                        : LastReadValue);
                                if (Status == DataAdaptorStatus.Pass)
                                {
                                    _lastReadValueValid = true;
                                    if (_parent.Document.IsDPMDocument && (DataType == DataType.QName ||
                                                                         DataType == DataType.Enumeration))
                                    {
                                        DataObject.Value = LastReadEnumValue;
                                    }
                                    else
                                    {
                                        DataObject.Value = LastReadValue;
                                    }
                                }
                                if (Status == DataAdaptorStatus.Fail)
                                {
                                    // Other statuses leave the flag as it was.
                                    _lastReadValueValid = false;
                                }
                                // The parent is told about the anchor whether validation passed or
                                // failed.
                                _parent.TriggerAnchorUpdate(Anchor.Id);
                            }
                        }
                        break;
                    case nameof(ContainerName):
                        // A container change refreshes the list binding and raises
                        // SelectedVariable again, which repeats the selection path above.
                        OnPropertyChanged(nameof(ReportVariables));
                        OnPropertyChanged(nameof(SelectedVariable));
                        break;
                }
            });
        }

        private void _dataObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to the data object's Value and AdaptorLastReadValue are passed on as the
            // dependent row properties, so bindings refresh.
            if (e.PropertyName == nameof(IGenericDataObject.Value))
            {
                OnPropertyChanged(nameof(SourceValue));
            }
            if (e.PropertyName == nameof(IGenericDataObject.AdaptorLastReadValue))
            {
                OnPropertyChanged(nameof(LastReadValue));
            }
        }

        /// <summary>
        /// Lets other classes in the assembly raise a notification for any property name, with the
        /// same follow-up as the override.
        /// </summary>
        internal void OnPropertyChangedd(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        #region Methods

        internal void UpdateVariables()
        {
            // The list is cleared before it is refilled, so repeated calls do not duplicate
            // entries.
            ReportVariables.Clear();
            ReportVariables.AddRange(_parent.ReportVariableHierarchy);
        }

        #endregion
    }
}
