/*
 * Presents one tag anchor and its data object as an editable row of the tags pane, reading and
 * writing the model through the parent pane view-model and the document services. The constructor
 * hooks the anchor and its data object, then seeds the name, currencies and unit list. No change
 * notification leaves the row until GoLive sets the live flag. After that, every notification runs
 * on the dispatcher, cascades to the properties that depend on it, and is then reported to the
 * parent. Changes that arrive from the anchor or the data object go back through the same path,
 * and a data adaptor change rebuilds the data object and saves the document.
 */
using GalveRia.Commands;

namespace GalveRia.TagsPaneView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using Common;
    using Common.Extensions;
    using Common.Interfaces;
    using Common.ViewModelInfrastructure;
    using Controls.TableEditor.ViewModels;
    using Data;
    using Data.Enums;
    using Data.Extensions;
    using Data.Interfaces;
    using log4net;
    using Properties;
    using Services;
    using Services.Contracts.Taxonomy;
    using Services.Contracts.Validation;
    using Services.Helpers;
    using TaxonomyData;
    using Telerik.Windows.Controls;
    using Task = System.Threading.Tasks.Task;
    using EnsureThat;


    /// <summary>
    ///     Represents a Tag for an anchor in the TagsPaneViewModel
    /// </summary>
    public class TagsPaneContainerRowViewModel : ViewModel, IRowValidator, ICanMultiEditProperty
    {
        /// <summary>
        /// Used only for debug tracing and timing of the event handlers and the adaptor change.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(TagsPaneContainerRowViewModel));
        private readonly TagsPaneViewModel _parent;
        private readonly Services.Contracts.CurrentDocument.ICurrentDocumentService _currentDocumentService;
        private readonly Services.Application.Contracts.MessageService.IMessageService _messageService;
        private string _containerName;
        private string _anchorIndex;
        /// <summary>
        /// Stays false until GoLive is called. While false, the OnPropertyChanged override drops
        /// every notification, so none raised during construction reach bindings or the parent.
        /// </summary>
        private bool _isLive;
        private readonly ApplicationMenuViewModel _avm;
        private readonly IValidationService _validationService;
        private ITagAnchor _tagAnchor;
        private IGenericDataObject _dataObject;
        /// <summary>
        /// Caches the data type computed by the parent. NotSet means not yet computed. The DataType
        /// getter fills it on the first read that has a data object.
        /// </summary>
        private DataType _dataType;
        private EnumMember _selectedEnumValue;
        /// <summary>
        /// Holds the adaptor type name that was in place before the last accepted AdaptorInfo
        /// change. PostMultiEditProcessing passes it to the parent's adaptor panel refresh as the
        /// previous type.
        /// </summary>
        private string _oldAdaptorType;
        private DataAdaptorInfo _adaptorInfo;
        /// <summary>
        /// A single collection that EnumList clears and refills on every read, so bound controls
        /// always hold the same instance.
        /// </summary>
        private readonly ObservableCollection<EnumMember> _enumList = new ObservableCollection<EnumMember>();
        private readonly Data.Interfaces.ITablesDocumentEditor _tablesDocumentEditor;
        private readonly Tagging.Contracts.Units.ITagUnitUpdateService _tagUnitUpdateService;
        private readonly ITaxonomyTagNameService _taxonomyTagNameService;


        /// <summary>
        /// Units offered for a numeric tag. InitializeFilteredUnits rebuilds it, and the current
        /// unit is added when the parent's list does not contain it.
        /// </summary>
        public ObservableCollection<XbrlUnit> FilteredUnits { get; } = new ObservableCollection<XbrlUnit>();
        /// <summary>
        /// Copied once from the application menu view-model in the constructor.
        /// FixedFormatSelectedUnit searches it to match the data object's unit.
        /// </summary>
        public ObservableCollection<XbrlUnit> Currencies { get; } = new ObservableCollection<XbrlUnit>();


        /// <summary>
        ///     Initializes a new instance of the <see cref="TagsPaneContainerRowViewModel" /> class
        ///     for the given anchor
        /// </summary>
        /// <param name="parent">The parent view-model</param>
        /// <param name="currentDocumentService">The current document service</param>
        /// <param name="messageService">The messageService service</param>
        /// <param name="avm">The application menu view-model</param>
        /// <param name="validationService">The validation service</param>
        /// <param name="tablesDocumentEditor">The tables document editor</param>
        /// <param name="tagUnitUpdateService">The service that updates a tag's unit</param>
        /// <param name="taxonomyTagNameService">The service that builds a tag's full name</param>
        /// <param name="anchor">The anchor the model encapsulates</param>
        /// <param name="adaptorInfo">The data adaptor of the anchor</param>
        public TagsPaneContainerRowViewModel(
            TagsPaneViewModel parent,
            Services.Contracts.CurrentDocument.ICurrentDocumentService currentDocumentService,
            Services.Application.Contracts.MessageService.IMessageService messageService,
            ApplicationMenuViewModel avm,
            IValidationService validationService,
            Data.Interfaces.ITablesDocumentEditor tablesDocumentEditor,
            Tagging.Contracts.Units.ITagUnitUpdateService tagUnitUpdateService,
            ITaxonomyTagNameService taxonomyTagNameService,
            ITagAnchor anchor, DataAdaptorInfo adaptorInfo)
        {
            // Every collaborator and the anchor must be non-null. The adaptor info is the only
            // argument left unchecked, and a null one is ignored by the AdaptorInfo setter.
            EnsureThat.Ensure.That(parent, "parent").IsNotNull();
            EnsureThat.Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            EnsureThat.Ensure.That(messageService, "messageService").IsNotNull();

            EnsureThat.Ensure.That(avm, "avm").IsNotNull();
            EnsureThat.Ensure.That(validationService, "validationService").IsNotNull();
            EnsureThat.Ensure.That(tablesDocumentEditor, "tablesDocumentEditor").IsNotNull();
            EnsureThat.Ensure.That(tagUnitUpdateService, "tagUnitUpdateService").IsNotNull();
            EnsureThat.Ensure.That(taxonomyTagNameService, "taxonomyTagNameService").IsNotNull();

            EnsureThat.Ensure.That(anchor, "anchor").IsNotNull();

            _parent = parent;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _avm = avm;
            _validationService = validationService;
            _tablesDocumentEditor = tablesDocumentEditor;
            _tagUnitUpdateService = tagUnitUpdateService;
            _taxonomyTagNameService = taxonomyTagNameService;

            // Order matters here. The anchor must be set before DataObject, because later members
            // read TagAnchor. The data object must exist before AdaptorInfo, whose read-only check
            // looks at it. The name and units are derived only after both are in place.
            TagAnchor = anchor;
            DataObject = anchor.Data;
            // This is the first assignment, so the setter only stores the adaptor and does not
            // rebuild the data object.
            AdaptorInfo = adaptorInfo;

            InitializeTagAnchorName();

            Currencies.AddRange(_avm.Currencies);

            InitializeFilteredUnits();
        }


        /// <summary>
        /// Refills the unit choices for the data object's numeric data type, as reported by the
        /// parent. If the tag's current unit is not among them, it is appended so the selector can
        /// still display it.
        /// </summary>
        private void InitializeFilteredUnits()
        {
            FilteredUnits.Clear();

            var dataType = _parent.GetNumericDataType(_dataObject);
            FilteredUnits.AddRange(_parent.GetUnits(dataType));

            if (SelectedUnit != null && !FilteredUnits.Contains(SelectedUnit))
            {
                FilteredUnits.Add(SelectedUnit);
            }
        }


        /// <summary>
        /// For DPM documents the name is the full taxonomy name of the anchor's first tag, or of
        /// null when the anchor has no tags. For other documents it is the anchor's own name, or an
        /// empty string when it has none.
        /// </summary>
        private void InitializeTagAnchorName()
        {
            _containerName = IsDPMDocument
                ? _taxonomyTagNameService.GetTagFullName(TagAnchor.Tags.FirstOrDefault(), _currentDocumentService.CurrentDocument)
                : TagAnchor.Name.OrValue(string.Empty);
        }


        public string FormatCulture => _parent.GetFormatCulture();

        /// <summary>
        ///     Gets or sets container name from the model
        /// </summary>
        public string ContainerName
        {
            get { return _containerName; }
            // In a DPM document the name comes from the taxonomy, so assignments are ignored. Null
            // and "" are accepted, but whitespace-only text such as "   " throws. When the value
            // changed, the trimmed text is written to the anchor, and the anchor collection is
            // updated and saved.
            set
            {
                if (IsDPMDocument)
                {
                    return;
                }

                // Don't set to something like "   " or ""
                if (!string.IsNullOrEmpty(value) && string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException(Resources.TagAnchorNameErrorMessage);
                }

                if (!SetValue(ref _containerName, value))
                {
                    return;
                }
                // The field keeps the untrimmed text the user typed, while the anchor receives the
                // trimmed option. For example, " Sales " is shown as typed and stored on the
                // anchor as "Sales".
                TagAnchor.Name = _containerName?.Trim().AsStringOption();
                _currentDocumentService.CurrentDocument.TagAnchors.Update(TagAnchor);
                _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
            }
        }


        /// <summary>
        ///     Gets the anchor this view-model encapsulates
        /// </summary>
        public ITagAnchor TagAnchor
        {
            get { return _tagAnchor; }
            // Moves the PropertyChanged subscription from the old anchor to the new one. This way
            // only the current anchor feeds AnchorPropertyChanged, and a replaced anchor stops
            // raising it.
            private set
            {
                if (_tagAnchor != null)
                {
                    _tagAnchor.PropertyChanged -= AnchorPropertyChanged;
                }

                _tagAnchor = value;

                if (_tagAnchor != null)
                {
                    _tagAnchor.PropertyChanged += AnchorPropertyChanged;
                }

                OnPropertyChanged(nameof(TagAnchor));
            }
        }

        /// <summary>
        ///     Tooltip telling whether the tag comes from the template or the report.
        /// </summary>
        public string FromTemplateImageTooltip => IsBasedOnTemplate ? Resources.TagsPaneRowViewModelFromTemplateImageTemplateTooltip : Resources.TagsPaneRowViewModelFromTemplateImageReportTooltip;

        /// <summary>
        /// Falls back to the string item type name when there is no data object.
        /// </summary>
        public string Type => DataObject == null ? "xbrli:stringItemType" : DataObject.Type;

        /// <summary>
        ///     Verifies if DataType is ok for a numeric Tag
        /// </summary>
        public bool IsNumericTag => DataType == DataType.Numeric;

        /// <summary>
        /// Returns true if this tag is a case type editable datatype:
        /// text tags that do not use the manual data adaptor, and date tags.
        /// </summary>
        public bool IsCaseTypeEnabled => (DataType == DataType.Text && DataObject.AdaptorType != typeof(ManualDataAdaptor).ToString()) || DataType == DataType.Date;

        /// <summary>
        ///     Verifies if DataType is ok for a date Tag
        /// </summary>
        public bool IsDateTag => DataType == DataType.Date;

        /// <summary>
        /// The data type must be one of the types the generic data object allows for print
        /// suppression. The DoNotPrint setter checks this before writing.
        /// </summary>
        public bool CanDoNotPrint => GenericDataObject.GetDataTypesAllowedForSuppressingValuesWhenPrinting().Contains(DataType);

        /// <summary>
        ///     Gets or sets data object from the model
        /// </summary>
        public IGenericDataObject DataObject
        {
            get
            {
                return _dataObject;
            }
            // The assignment is ignored completely while the parent is disabled. If the parent is
            // disabled during construction, the row therefore keeps a null data object. When the
            // assignment is accepted, the PropertyChanged subscription moves to the new object.
            private set
            {
                if (_parent.IsEnabled)
                {
                    if (_dataObject != null)
                    {
                        _dataObject.PropertyChanged -= DataObjectPropertyChanged;
                    }

                    _dataObject = value;

                    if (_dataObject != null)
                    {
                        _dataObject.PropertyChanged += DataObjectPropertyChanged;
                    }

                    OnPropertyChanged(nameof(DataObject));
                }
            }
        }

        /// <summary>
        /// With no data object the type reads as Text. Otherwise the first read asks the parent and
        /// caches the answer in _dataType, and later reads return the cached value without asking
        /// again.
        /// </summary>
        public DataType DataType => DataObject != null ? _dataType == DataType.NotSet ? (_dataType = _parent.GetDataType(_dataObject)) : _dataType : DataType.Text;

        /// <summary>
        ///     The anchor's starting position
        /// </summary>
        public string AnchorIndex
        {
            get { return _anchorIndex; }
            // AnchorPosition is built from the index, so it is notified together with the index,
            // but only when SetValue reports a real change.
            set
            {
                if (!SetValue(ref _anchorIndex, value)) return;

                OnPropertyChanged(nameof(AnchorPosition));
                OnPropertyChanged(nameof(AnchorIndex));
            }
        }

        /// <summary>
        ///     Gets whether this is an orphan anchor
        /// </summary>
        public bool IsOrphaned => IsDPMDocument ? false : string.IsNullOrWhiteSpace(AnchorIndex);

        public ObservableCollection<EnumMember> EnumList
        {
            // Rebuilt on every read. The list is filled only in a DPM document with a data object
            // whose type is Enumeration or MonetaryEnumeration, using the parent's members for
            // those tags. In every other case the read returns the emptied list.
            get
            {
                _enumList.Clear();
                if (DataObject != null && IsDPMDocument && (DataType == DataType.MonetaryEnumeration || DataType == DataType.Enumeration))
                {
                    foreach (var enumMem in _parent.GetEnumMembers(DataObject, TagAnchor.Tags.ToList(), DataType).ToList())
                    {
                        _enumList.Add(enumMem);
                    }
                }

                return _enumList;
            }
        }

        public EnumMember SelectedEnumValue
        {
            // Without a data object, each read returns a new member with empty label and value.
            // Otherwise the cached selection is returned. When nothing is cached, the member whose
            // Value equals the stored value is found, cached and returned. If none matches, the
            // result is null.
            get
            {
                if (DataObject == null) return new EnumMember(string.Empty, string.Empty);
                if (_selectedEnumValue != null)
                {
                    return _selectedEnumValue;
                }

                var valueFromList = EnumList.ToList().Where(mem => DataObject != null && mem.Value == DataObject.Value).FirstOrDefault();
                
                if (valueFromList != null)
                {
                    _selectedEnumValue = valueFromList;
                }
                return _selectedEnumValue;
            }
            // A null selection is ignored. The member is cached before Value is assigned, because
            // the Value setter copies this member's label into the formatted display value for
            // enumerations.
            set
            {
                if (value != null)
                {
                    _selectedEnumValue = value;
                    Value = _selectedEnumValue.Value;
                    OnPropertyChanged(nameof(SelectedEnumValue));
                }
            }
        }

        public string TablePosition { get; set; }

        /// <summary>
        ///     Gets the anchor's position as a string.
        /// </summary>
        public string AnchorPosition
        {
            // Without a parent or in DPM mode, this returns the externally set TablePosition.
            // Otherwise it joins the localized position label and AnchorIndex with a space, for
            // example the label followed by " 5" for index "5".
            get
            {
                if (_parent == null || _parent.IsDPMMode)
                {
                    return TablePosition;
                }
                return Resources.TagsPaneViewContainersGridViewPositionColumnDataTemplateTextblockContent + " " + AnchorIndex;
            }
        }

        public DataAdaptorInfo AdaptorInfo
        {
            get
            {
                return _adaptorInfo;
            }
            // Only runs when the parent is enabled and the new value is non-null and different
            // from the current one. On later changes the value is stored only while the adaptor is
            // not read-only; the old type name is first saved in _oldAdaptorType, and then
            // SetDataAdaptor rebuilds the data object. The notification at the end is always
            // raised, even when nothing changed, so a bound selector re-reads the current adaptor.
            set
            {
                if (_parent.IsEnabled && value != null && !value.Equals(_adaptorInfo))
                {
                    // hadAdaptorInfo records whether an adaptor was already set before this call.
                    // The first assignment (from the constructor) only stores the adaptor and never
                    // rebuilds the data object.
                    var hadAdaptorInfo = _adaptorInfo != null;
                    if ((_adaptorInfo == null || !ReadOnly_DataAdaptor))
                    {
                        if (_adaptorInfo != null)
                        {
                            _oldAdaptorType = _adaptorInfo.TypeName;
                        }

                        _adaptorInfo = value;
                    }

                    if (hadAdaptorInfo && !ReadOnly_DataAdaptor)
                    {
                        SetDataAdaptor(value.TypeName);
                    }
                }

                OnPropertyChanged(nameof(AdaptorInfo));
            }
        }

        public bool IsBasedOnTemplate => _parent.IsBasedOnTemplate;

        public bool IsEnabledDataObjectSettingSubOptions => DataType == DataType.Text;

        /// <summary>
        ///     Gets whether the destination scale is editable:
        ///         the tag is numeric
        ///         the destination scale is enabled on the data object
        /// </summary>
        public bool ReadOnly_DestinationScaleEnabledForNumericTagsOnly => IsNumericTag && DataObject.IsDestinationScaleEnabled;

        /// <summary>
        ///     Gets whether the source scale should be editable when
        ///         the source scale is enabled on the data object
        ///         DataType == Numeric
        /// </summary>
        public bool ReadOnly_SourceScaleEnabledForNumericTagsOnly => IsNumericTag && DataObject.IsSourceScaleEnabled;

        /// <summary>
        ///     Gets whether the unit should be editable when
        ///         application type is not DPM
        ///         isnumeric true
        /// </summary>
        public bool ReadOnly_UnitEnabled => IsNumericTag && !IsDPMDocument;

        /// <summary>
        /// Significant decimals are editable only for numeric tags whose data object enables them,
        /// and not when the validation service reports an integer type. That check uses the
        /// taxonomy of the anchor's first tag, or null when the anchor has no tags.
        /// </summary>
        public bool AreSignificantDecimalsEditable => IsNumericTag && DataObject.IsSignificantDecimalsEnabled && !_validationService.IsIntegerType(DataObject.Type, TryGetXbrlTag()?.TaxonomyId);

        public bool ReadOnly_RoundingAdjustmentEnabledForNumericTagsOnly => IsNumericTag && DataObject.IsRoundingAdjustmentEnabled;

        public bool ReadOnly_FormatEnabledForDateTagsOnly => IsDateTag;

        /// <summary>
        /// The adaptor is read-only when there is no data object or when the parent disallows an
        /// adaptor change for this anchor's id. The AdaptorInfo setter uses this test both to store
        /// and to rebuild.
        /// </summary>
        public bool ReadOnly_DataAdaptor => DataObject == null || !_parent.IsAdaptorChangeAllowed(TagAnchor.Id);

        /// <summary>
        ///     Returns true if the unit is editable for the tag
        /// </summary>
        public bool IsFixedFormatUnitEnabled
        {
            get
            {
                // Needs the anchor's first tag to resolve to an XBRL tag whose numeric type is
                // Monetary. The tables document editor must also allow a currency change for this
                // anchor.
                var xbrlTag = TryGetXbrlTag();
                return xbrlTag != null
                    && _validationService.GetNumericType(xbrlTag.XbrlTypeName, xbrlTag.TaxonomyId) == NumericTypeEnum.Monetary
                    && _tablesDocumentEditor.CanTagCurrencyBeChanged(TagAnchor.Id);
            }
        }

        /// <summary>
        ///     Gets whether the value field should be read only when
        ///         the value is not enabled on the data object
        ///         outside DPM, the underlying datatype is text or an enumeration
        ///         in DPM, a disabled value stays read only only for enumerations
        ///         document is locked
        /// </summary>
        public bool ReadOnly_Value
        {
            get
            {
                // The steps run in this order. First the value is read-only when the data object
                // is missing or does not enable it. Outside DPM, an enabled value stays read-only
                // for text and enumeration types. In DPM, a disabled value is made editable again
                // unless it is an enumeration. Last, a locked or missing document forces
                // read-only. For example, in DPM with the value disabled on a numeric tag, the
                // value becomes editable unless the document is locked.
                var readOnly = DataObject == null || !DataObject.IsValueEnabled;

                if (!IsDPMDocument && !readOnly)
                {
                    readOnly = DataType == DataType.Text || DataType == DataType.Enumeration || DataType == DataType.MonetaryEnumeration;
                }

                if (IsDPMDocument && readOnly)
                {
                    readOnly = DataType == DataType.Enumeration || DataType == DataType.MonetaryEnumeration;
                }

                return readOnly || IsDocumentLocked;
            }
        }

        /// <summary>
        ///     Gets or sets whether the value signage should be reversed
        /// </summary>
        public bool ReverseValueSignage
        {
            get
            {
                return DataObject?.ReverseValueSignage ?? false;
            }
            // Writes only for numeric tags. The notification is raised in every case, so a
            // rejected edit makes the binding re-read the unchanged model value.
            set
            {
                if (ReadOnly_ReverseValueSignageEnabledForNumericTagsOnly)
                {
                    DataObject.ReverseValueSignage = value;
                }

                OnPropertyChanged(nameof(ReverseValueSignage));
            }
        }

        /// <summary>
        ///     Gets whether the "reverse value signage" control should be editable or not
        /// </summary>
        public bool ReadOnly_ReverseValueSignageEnabledForNumericTagsOnly => IsNumericTag;

        /// <summary>
        /// Gets or sets whether the tag should not be printed
        /// </summary>
        public bool DoNotPrint
        {
            get
            {
                return DataObject?.DoNotPrint ?? false;
            }
            // Writes only when a data object exists and its type supports print suppression. The
            // notification is always raised so the checkbox reverts when the write is refused.
            set
            {
                if (DataObject != null && CanDoNotPrint)
                {
                    DataObject.DoNotPrint = value;
                }

                OnPropertyChanged(nameof(DoNotPrint));
            }
        }

        /// <summary>
        ///     Gets or sets the source scale
        /// </summary>
        public IScale SourceScale
        {
            // Non-numeric tags and a missing data object both read as null. The setter writes only
            // when the data object enables the source scale on a numeric tag.
            get
            {
                return DataObject == null || !IsNumericTag ? null : DataObject.SourceScale;
            }
            set
            {
                if (ReadOnly_SourceScaleEnabledForNumericTagsOnly)
                {
                    DataObject.SourceScale = value;
                }

                OnPropertyChanged(nameof(SourceScale));
            }
        }

        /// <summary>
        ///     Gets or sets the text case conversion for strings
        /// </summary>
        public CaseType CaseType
        {
            // Reads DoNotChange unless case conversion applies: dates, or text without the manual
            // adaptor. The setter also writes only in those cases.
            get
            {
                return DataObject == null || !IsCaseTypeEnabled ? CaseType.DoNotChange : DataObject.CaseType;
            }
            set
            {
                if (IsCaseTypeEnabled)
                {
                    DataObject.CaseType = value;
                }

                OnPropertyChanged(nameof(CaseType));
            }
        }

        /// <summary>
        ///     Gets or sets the scale
        /// </summary>
        public IScale DestinationScale
        {
            get
            {
                return DataObject == null || !IsNumericTag ? null : DataObject.DestinationScale;
            }
            set
            {
                // Writes only on numeric tags whose data object enables the destination scale.
                // Outside DPM, when the manual adaptor is selected, the same scale is also written
                // as the source scale so the two stay equal.
                if (ReadOnly_DestinationScaleEnabledForNumericTagsOnly)
                {
                    DataObject.DestinationScale = value;

                    //if manual adapter is selected, source scale and destination scale should be set equal
                    if (!IsDPMDocument && AdaptorInfo.TypeName == typeof(ManualDataAdaptor).ToString())
                    {
                        DataObject.SourceScale = value;
                    }
                }

                OnPropertyChanged(nameof(DestinationScale));
            }
        }

        /// <summary>
        ///     Gets or sets the transformation rule of the display format
        /// </summary>
        public IXbrlTransformationRule TransformationRule
        {
            get
            {
                return DataObject?.DisplayFormat?.TransformationRule;
            }
            set
            {
                // A rule is stored only when its data type equals the data type the parent reports
                // for the data object, which the setter asks for again rather than reading the
                // cached DataType. The notification is raised whenever a data object exists, so a
                // rejected rule reverts in the view.
                if (DataObject != null)
                {
                    if (value.DataType == _parent.GetDataType(DataObject))
                    {
                        DataObject.DisplayFormat.TransformationRule = value;
                    }

                    OnPropertyChanged(nameof(TransformationRule));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the significant decimals setting in the displayFormat
        /// </summary>
        public uint? SignificantDecimals
        {
            // Reads null unless a data object with a display format exists and the tag is numeric.
            get
            {
                if (DataObject != null && DataType == DataType.Numeric && DataObject.DisplayFormat != null)
                {
                    return DataObject.DisplayFormat.SignificantDecimals;
                }
                return null;
            }
            set
            {
                if (DataObject != null && DataObject.DisplayFormat != null)
                {
                    // A cleared value is stored as 0, as for the rounding adjustment.
                    if (AreSignificantDecimalsEditable)
                    {
                        DataObject.DisplayFormat.SignificantDecimals = value ?? 0;
                    }
                    OnPropertyChanged(nameof(SignificantDecimals));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the rounding adjustment
        /// </summary>
        public int? RoundingAdjustment
        {
            // Non-numeric tags and a missing data object read as null. The setter writes only when
            // the rounding adjustment is enabled on a numeric tag, and a cleared (null) value is
            // stored as 0.
            get { return DataObject != null && DataType == DataType.Numeric ? DataObject.RoundingAdjustment : (int?)null; }
            set
            {
                if (DataObject != null && ReadOnly_RoundingAdjustmentEnabledForNumericTagsOnly)
                {
                    DataObject.RoundingAdjustment = value.HasValue ? value.Value : 0;
                }

                OnPropertyChanged(nameof(RoundingAdjustment));
            }
        }

        public string LastValidValue
        {
            get
            {
                // The value starts out formatted by the parent for the object's type. Dates, and
                // monetary enumerations in DPM, use the data object's formatted display value
                // instead. Outside DPM, text tags are blanked last, so they always read as empty
                // there.
                var lastValidValue = string.Empty;
                if (DataObject != null)
                {
                    lastValidValue = _parent.GetFormattedValue(DataObject.Value, DataObject.Type);
                    if ((IsDPMDocument && DataType == DataType.MonetaryEnumeration) || DataType == DataType.Date)
                    {
                        lastValidValue = DataObject.FormattedDisplayValue;
                    }

                    if (!IsDPMDocument && DataType == DataType.Text)
                    {
                        lastValidValue = string.Empty;
                    }
                }

                return lastValidValue;
            }
        }

        public DateTimePickerFormat DateDisplayFormat
        {
            get
            {
                // Shows the long picker format only when the display format's transformation rule
                // is named "long". Any other rule name gives the short format.
                if (DataObject.DisplayFormat.TransformationRule.Name == "long")
                {
                    return DateTimePickerFormat.Long;
                }

                return DateTimePickerFormat.Short;
            }
        }

        public string DateValue
        {
            get
            {
                return DataObject.Value;
            }
            // Routed through Value so that dates pass the same validation and change checks as
            // every other value.
            set
            {
                Value = value;
            }
        }

        /// <summary>
        ///     Gets or sets the value
        /// </summary>
        public string Value
        {
            get
            {
                // Reads null without a data object and for text tags outside DPM. Dates and
                // enumerations show the formatted display value, and other types are formatted by
                // the parent from the stored value.
                if (DataObject == null || IsTextObjectInFreeFormatDocument())
                {
                    return null;
                }

                return DataType == DataType.Date || IsEnumerationDataType()
                    ? DataObject.FormattedDisplayValue
                    : _parent.GetFormattedValue(DataObject.Value, DataObject.Type);
            }

            set
            {
                // Writes only when ShouldModifyDataObjectValue passes and the parent validates the
                // text against the data object's type and the anchor's tags. For enumerations, the
                // label cached by SelectedEnumValue becomes the display value before the value is
                // stored in invariant culture form.
                if (ShouldModifyDataObjectValue(value) && _parent.ValidateValue(value, DataObject.Type, TagAnchor.Tags.ToList()).IsValid)
                {
                    if (IsEnumerationDataType())
                    {
                        DataObject.FormattedDisplayValue = _selectedEnumValue.Label;
                    }

                    DataObject.Value = GetInvariantCultureValue(value);
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public bool PromptOnChange { get; set; }

        public ObservableCollection<DataAdaptorInfo> AvailableAdaptors => _parent.AvailableAdaptorsList;

        /// <summary>
        /// Scales, Formats and Entities each build a new collection from the parent on every read,
        /// so any change notification gives a fresh snapshot.
        /// </summary>
        public ObservableCollection<IScale> Scales => new ObservableCollection<IScale>(_parent.GetScales());

        public ObservableCollection<XbrlTransformationRule> Formats => new ObservableCollection<XbrlTransformationRule>(_parent.GetFormats(DataType));

        /// <summary>
        ///     In the case when the object is changing, many times
        ///     we want to suspend setting the underlying model to
        ///     avoid infinite loop
        /// </summary>
        public bool SuspendAnchorEvents { get; set; }

        public XbrlEntity SelectedEntity
        {
            get
            {
                return DataObject == null ? null : _parent.TryGetEntity(DataObject.TaggingContext.EntityId);
            }

            // A null entity is ignored. Otherwise the parent updates the entity of this anchor's
            // tags. The notification is always raised, so the selector re-reads the entity from
            // the tagging context.
            set
            {
                if (value != null)
                {
                    _parent.UpdateTagsEntity(TagAnchor.Id, value.Id);
                }

                OnPropertyChanged(nameof(SelectedEntity));
            }
        }

        public ObservableCollection<XbrlEntity> Entities => new ObservableCollection<XbrlEntity>(_parent.GetEntities());

        public XbrlPeriod SelectedPeriod
        {
            get
            {
                return DataObject == null ? null : _parent.GetPeriod(DataObject.TaggingContext.PeriodId);
            }

            // Changes the period only when the tag already has a current period. An anchor without
            // tags may take any period. A tagged anchor may move only to a period of the same
            // type. In any other case the request is dropped and the notification makes the
            // selector show the unchanged period.
            set
            {
                if (value != null)
                {
                    if (SelectedPeriod != null)
                    {
                        var allowUpdate = false;

                        if (TagAnchor.Tags.Count == 0)
                        {
                            allowUpdate = true;
                        }
                        else if (SelectedPeriod.Type == value.Type)
                        {
                            allowUpdate = true;
                        }

                        if (allowUpdate)
                        {
                            _parent.UpdateTagsPeriod(TagAnchor.Id, value.Id);
                        }
                    }
                }

                OnPropertyChanged(nameof(SelectedPeriod));
            }
        }

        public ObservableCollection<XbrlPeriod> FilteredPeriods
        {
            // Untagged anchors are offered all periods, or null if the parent has none. Tagged
            // anchors are offered only periods of their current period's type, and null when they
            // have no current period. This matches the rule enforced by the SelectedPeriod setter.
            get
            {
                if (TagAnchor.Tags.Count == 0)
                {
                    var periods = _parent.GetAllPeriods();
                    return periods == null ? null : new ObservableCollection<XbrlPeriod>(periods);
                }

                return SelectedPeriod != null ? new ObservableCollection<XbrlPeriod>(_parent.GetPeriods(SelectedPeriod.Type)) : null;
            }
        }

        public XbrlUnit SelectedUnit
        {
            get
            {
                return DataObject == null ? null : _parent.TryGetUnit(DataObject.TaggingContext.UnitId);
            }

            // The unit is changed only when the tag already has a unit and the new unit's
            // numerator type matches the current one. The unit update service then tries to set
            // it. The notification is always raised so a refused change reverts.
            set
            {
                if (value != null)
                {
                    if (SelectedUnit != null && SelectedUnit.Numerator.Type == value.Numerator.Type)
                    {
                        _tagUnitUpdateService.TrySetUnitForTag(TagAnchor.Id, value.Id);
                    }
                }

                OnPropertyChanged(nameof(SelectedUnit));
            }
        }

        public XbrlUnit FixedFormatSelectedUnit
        {
            // Finds the currency whose id equals the data object's unit id. The result is null
            // when any link in that chain is missing or no currency matches.
            get { return Currencies.FirstOrDefault(c => c.Id == TagAnchor?.Data?.TaggingContext?.UnitId); }

            // A null currency, or an anchor with a blank id, leaves the unit unchanged. Unlike
            // SelectedUnit, the numerator type is not compared.
            set
            {
                if (value != null)
                {
                    if (!string.IsNullOrWhiteSpace(TagAnchor?.Id))
                    {
                        _tagUnitUpdateService.TrySetUnitForTag(TagAnchor.Id, value.Id);
                    }
                }

                OnPropertyChanged(nameof(FixedFormatSelectedUnit));
            }
        }

        /// <summary>
        /// Before GoLive nothing is raised. Once live, the notification and its dependent cascade
        /// run synchronously on the dispatcher, and only afterwards is the parent told which
        /// property changed so it can update the other container rows.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_isLive)
            {
                Dispatcher.Invoke(() => ProcessPropertyChanged(e));

                _parent.UpdateContainersRows(e.PropertyName);
            }
        }

        /// <summary>
        ///     Method to validate data attached to this view-model
        /// </summary>
        /// <param name="input">The data to validate</param>
        /// <param name="originatingItem">The originating item the data is comming from</param>
        /// <param name="propertyName">The propert name that the data belongs to</param>
        /// <returns>True when the data is valid, otherwise false</returns>
        public bool Validate(object input, object originatingItem, string propertyName)
        {
            Log.DebugFormat("Validate() entered");

            // Only TransformationRule and Value are checked, and every other property name is
            // valid. A rule is valid when it is among this row's Formats. A value is valid only
            // when the originating row has this row's data type and the parent accepts the text
            // for this data object's type and tags. For example, a value copied from a Date row to
            // a Numeric row is rejected.
            var source = originatingItem as TagsPaneContainerRowViewModel;
            var result = true;

            switch (propertyName)
            {
                case nameof(TransformationRule):
                    result = Formats.Contains(input as XbrlTransformationRule);
                    break;

                case nameof(Value):
                    if (source.DataType == DataType)
                    {
                        result = _parent.ValidateValue(input as string, DataObject.Type, TagAnchor.Tags.ToList()).IsValid;
                    }
                    else
                    {
                        result = false;
                    }

                    break;
            }

            Log.DebugFormat("Validate() exited");

            return result;
        }

        /// <summary>
        /// Call once construction and initial binding are done. Until then OnPropertyChanged drops
        /// every notification.
        /// </summary>
        public void GoLive()
        {
            _isLive = true;
        }

        /// <summary>
        /// Attemps to find the first tag of the anchor, returning null if the anchor has no tags.
        /// </summary>
        private IXbrlTag TryGetXbrlTag()
        {
            // Returns null when there is no anchor or it has no tags. Otherwise it looks up the
            // first tag's id in the current document's XBRL tags, which may itself yield null.
            if (!(TagAnchor?.Tags.Any() ?? false))
            {
                return null;
            }

            return _currentDocumentService.CurrentDocument.XbrlTags.Find(TagAnchor.Tags.First());
        }

        private string GetInvariantCultureValue(string value)
        {
            // Date values pass through unchanged, and every other type is converted by the parent
            // according to the data object's type.
            return DataType == DataType.Date
                ? value
                : _parent.GetInvariantCultureValue(DataObject.Type, value);
        }

        private bool IsTextObjectInFreeFormatDocument()
        {
            return DataType == DataType.Text && !IsDPMDocument;
        }

        private bool IsEnumerationDataType()
        {
            return DataType == DataType.Enumeration || DataType == DataType.MonetaryEnumeration;
        }

        private bool ShouldModifyDataObjectValue(string value)
        {
            // Requires an enabled parent, a data object, text that differs from the stored raw
            // value, and an editable value as defined by ReadOnly_Value.
            return _parent.IsEnabled && DataObject != null && DataObject.Value != value && !ReadOnly_Value;
        }

        private void ProcessPropertyChanged(PropertyChangedEventArgs e)
        {
            // The property itself is raised first. Each case then raises the properties derived
            // from it, and each of those goes back through the override and may cascade again. For
            // example, a DataObject change raises DataType, which in turn raises the read-only and
            // editability flags.
            base.OnPropertyChanged(e);
            switch (e.PropertyName)
            {
                case nameof(DataObject):
                    InitializeFilteredUnits();
                    OnPropertyChanged(nameof(EnumList));
                    OnPropertyChanged(nameof(SelectedEnumValue));
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(LastValidValue));
                    OnPropertyChanged(nameof(SourceScale));
                    OnPropertyChanged(nameof(DestinationScale));
                    OnPropertyChanged(nameof(DoNotPrint));
                    OnPropertyChanged(nameof(TransformationRule));
                    OnPropertyChanged(nameof(SignificantDecimals));
                    OnPropertyChanged(nameof(RoundingAdjustment));
                    OnPropertyChanged(nameof(ReverseValueSignage));
                    OnPropertyChanged(nameof(AdaptorInfo));
                    OnPropertyChanged(nameof(DataType));
                    OnPropertyChanged(nameof(FilteredPeriods));
                    OnPropertyChanged(nameof(Entities));
                    OnPropertyChanged(nameof(SelectedEntity));
                    OnPropertyChanged(nameof(SelectedPeriod));
                    OnPropertyChanged(nameof(SelectedUnit));
                    break;

                case nameof(TagAnchor):
                    OnPropertyChanged(nameof(IsEnabledDataObjectSettingSubOptions));
                    break;

                case nameof(DataType):
                    OnPropertyChanged(nameof(ReadOnly_DataAdaptor));
                    OnPropertyChanged(nameof(ReadOnly_DestinationScaleEnabledForNumericTagsOnly));
                    OnPropertyChanged(nameof(ReadOnly_SourceScaleEnabledForNumericTagsOnly));
                    OnPropertyChanged(nameof(ReadOnly_RoundingAdjustmentEnabledForNumericTagsOnly));
                    OnPropertyChanged(nameof(AreSignificantDecimalsEditable));
                    OnPropertyChanged(nameof(ReadOnly_SourceScaleEnabledForNumericTagsOnly));
                    OnPropertyChanged(nameof(ReadOnly_ReverseValueSignageEnabledForNumericTagsOnly));
                    OnPropertyChanged(nameof(CanDoNotPrint));
                    OnPropertyChanged(nameof(IsCaseTypeEnabled));
                    break;

                case nameof(AnchorIndex):
                    OnPropertyChanged(nameof(AnchorPosition));
                    break;
            }
        }

        private void DataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignored while anchor events are suspended, when there is no current document, or
            // while the document has disabled anchor events.
            if (!SuspendAnchorEvents)
            {
                if (_parent.CurrentDocument == null || _parent.CurrentDocument.TagAnchorEventsDisabled)
                {
                    return;
                }

                // Only these data object property names are forwarded. Display format changes
                // arrive with a "DisplayFormat." prefix.
                var propertiesToObserve = new List<string>
                    {
                        "Value",
                        "SourceScale",
                        "DestinationScale",
                        "DisplayFormat.SignificantDecimals",
                        "DisplayFormat.TransformationRule",
                        "RoundingAdjustment",
                        "ReverseValueSignage",
                        "AdaptorType",
                        "TaggingContext",
                        "DoNotPrint"
                    };

                if (propertiesToObserve.Contains(e.PropertyName))
                {
                    Log.DebugFormat("DataObjectPropertyChanged() - Doing something with property: {0}", e.PropertyName);

                    var timer = new Stopwatch();
                    timer.Start();

                    var propertyName = e.PropertyName;
                    if (propertyName.Contains("DisplayFormat."))
                    {
                        // Removes the 14-character "DisplayFormat." prefix so the row property of
                        // the same name is raised. For example,
                        // "DisplayFormat.SignificantDecimals" becomes "SignificantDecimals".
                        propertyName = propertyName.Substring(14);
                    }

                    OnPropertyChanged(propertyName);
                    // The dotted name uses the original, unstripped property name, for bindings
                    // that target the nested data object path.
                    OnPropertyChanged($"{nameof(DataObject)}.{e.PropertyName}");
                    if (propertyName == "TaggingContext")
                    {
                        OnPropertyChanged(nameof(SelectedEntity));
                        OnPropertyChanged(nameof(SelectedPeriod));
                        OnPropertyChanged(nameof(SelectedUnit));
                    }

                    // Enum list, selection, value and last valid value are raised for every
                    // observed change, because each of them is derived from the data object.
                    OnPropertyChanged(nameof(EnumList));
                    OnPropertyChanged(nameof(SelectedEnumValue));
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(LastValidValue));
                    timer.Stop();

                    Log.DebugFormat("OnPropertyChanged call : {0}ms", timer.ElapsedMilliseconds);
                }
            }
        }

        /// <summary>
        /// Appends the secondary text in parentheses when it is non-empty. For example, "A" and "B"
        /// give "A (B)", while "A" with null or "" gives just "A".
        /// </summary>
        internal static string CreateNameForDataObject(string primaryTagDisplayValue, string secondaryTagsDisplayValue)
        {
            if (!string.IsNullOrEmpty(secondaryTagsDisplayValue))
            {
                return primaryTagDisplayValue + " (" + secondaryTagsDisplayValue + ")";
            }

            return primaryTagDisplayValue;
        }

        private void AnchorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Log.DebugFormat("AnchorPropertyChanged() entered : {0}", e.PropertyName);

            // Nothing is handled while anchor events are suspended or when there is no current
            // document. The tooltip notification at the end is raised for every other change.
            if (!SuspendAnchorEvents && _parent.CurrentDocument != null)
            {
                if (e.PropertyName == nameof(TagAnchor.Data))
                {
                    var timer = new Stopwatch();
                    timer.Start();
                    // Rebinds to the anchor's new data object, which the DataObject setter accepts
                    // only while the parent is enabled. The adaptor is then looked up by the data
                    // object's adaptor type, and exactly one available adaptor must match or
                    // Single throws. Writing the field directly skips the setter, so no rebuild is
                    // triggered.
                    if (DataObject != TagAnchor.Data)
                    {
                        DataObject = TagAnchor.Data;
                    }
                    _adaptorInfo = AvailableAdaptors.Where(info => info.TypeName == DataObject.AdaptorType).Single();
                    OnPropertyChanged(nameof(AdaptorInfo));
                    timer.Stop();
                    Log.DebugFormat("Anchor property code run : {0}ms", timer.ElapsedMilliseconds);
                }

                if (e.PropertyName == "LinkDataObjectSettings" || e.PropertyName == "FromTemplate")
                {
                    OnPropertyChanged(nameof(IsEnabledDataObjectSettingSubOptions));
                }
                else if (e.PropertyName == nameof(TagAnchor.Name))
                {
                    InitializeTagAnchorName();
                    OnPropertyChanged(nameof(ContainerName));
                }
                else if (e.PropertyName != "Data.FormattedDisplayValue"
                    && _parent.ContainerGridView != null
                    && _parent.ContainerGridView.IsVisible
                    && _parent.SelectedContainers.Count == 1
                    && !_parent.CurrentDocument.TagAnchorEventsDisabled)
                {
                    Log.DebugFormat("Force refresh tags");
                    _parent.ForceRefreshTags(new List<string> { TagAnchor.Id });
                }

                OnPropertyChanged(nameof(FromTemplateImageTooltip));
            }

            Log.DebugFormat("AnchorPropertyChanged() exited");
        }

        private void SetDataAdaptor(string typeName)
        {
            Log.DebugFormat("SetDataAdaptor() entered");

            var getDataObjectTimer = new Stopwatch();
            getDataObjectTimer.Start();

            // Builds a data object for the requested adaptor type from the current one and the
            // parent's connections. The parent's scale service then adjusts its scales for that
            // adaptor type and this anchor.
            var newDataObject = _parent.DataService.GetDataObject(
                typeName,
                DataObject,
                _parent.Connections);

            _parent.DataObjectScalesService.UpdateDataObjectScaleByAdaptorType(newDataObject, TagAnchor);

            getDataObjectTimer.Stop();
            Log.DebugFormat("Get new data object : {0}ms", getDataObjectTimer.ElapsedMilliseconds);

            // Read before the anchor's data is replaced, so the collection refresh below receives
            // both the new and the old adaptor types.
            var oldAdaptorType = TagAnchor.Data.AdaptorType;

            var assignDataObjectTimer = new Stopwatch();
            assignDataObjectTimer.Start();
            TagAnchor.Data = newDataObject;
            // Assigning the anchor's data normally rebinds the row through AnchorPropertyChanged.
            // That handler does nothing while events are suspended, so in that case the row
            // rebinds itself here.
            if (SuspendAnchorEvents)
            {
                DataObject = TagAnchor.Data;
            }

            // The document is marked dirty, and the anchors and table cells are saved. After that
            // the inline tags, visual styles and adaptor-based collections are refreshed for this
            // anchor only.
            _currentDocumentService.CurrentDocument.IsDirty = true;
            _currentDocumentService.CurrentDocument.TagAnchors.Update(TagAnchor);
            _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
            _currentDocumentService.CurrentDocument.TableCells.SaveChanges();

            var tagAnchorIDs = new List<string> { TagAnchor.Id };
            _avm.UpdateInlineTags(tagAnchorIDs);
            _avm.RefreshTagVisualStylesInternal(tagAnchorIDs);
            _avm.RaiseRefreshAnchorBasedCollections(typeName, oldAdaptorType);

            assignDataObjectTimer.Stop();
            Log.DebugFormat("Assign new data object to anchor: {0}ms", assignDataObjectTimer.ElapsedMilliseconds);
            Log.DebugFormat("SetDataAdaptor() exited");

            if (_parent.SelectedContainers != null && _parent.SelectedContainers.Count == 1)
            {
                _parent.UpdateAnchorsVisualMode(new List<string>() { TagAnchor.Id });
            }
        }

        /// <summary>
        /// Maps a property name to a gate checked before a multi-edit writes it. AdaptorInfo may
        /// change only when the user answers the overwrite warning with OK, and every other name
        /// has no gate.
        /// </summary>
        public Dictionary<string, Func<bool>> PropertyAccessDescriptors()
        {
            return new Dictionary<string, Func<bool>>
            {
                {
                    "AdaptorInfo",
                    () =>
                    {
                        var strBuilder = new StringBuilder();
                        strBuilder.AppendLine(Resources.TagsPaneContainerRowViewModelPromptOnDataAdaptorChangeMessage1);
                        strBuilder.AppendLine();
                        strBuilder.Append(Resources.TagsPaneContainerRowViewModelPromptOnDataAdaptorChangeMessage2);
                        return _messageService.ShowWarningQuestion(strBuilder.ToString(), Resources.ApplicationMenuViewModelOverwriteDataAdaptorSettingsDialogCaption, false) == MessageBoxResult.OK;
                    }
                }
            };
        }

        public void PostMultiEditProcessing(string bindingPath, IEnumerable<object> selectedItems)
        {
            var forceRefreshTags = false;
            var desiredPropList = new List<string>();
            desiredPropList.Add("RoundingAdjustment");
            desiredPropList.Add("Scale");
            desiredPropList.Add("SignificantDecimals");
            desiredPropList.Add("Value");
            desiredPropList.Add("ReverseValueSignage");
            desiredPropList.Add("LinkFormat");
            desiredPropList.Add("LinkTags");
            desiredPropList.Add("LinkReverseSignage");
            desiredPropList.Add("LinkSignificantDecimals");
            desiredPropList.Add("LinkDataAdaptor");
            desiredPropList.Add("LinkDestinationScale");
            desiredPropList.Add("LinkSourceScale");
            desiredPropList.Add("DoNotPrint");
            desiredPropList.Add("SelectedEntity");
            desiredPropList.Add("SelectedPeriod");
            desiredPropList.Add("SelectedUnit");

            // The adaptor panel is refreshed for adaptor paths other than the link flag, passing
            // the current type and the one saved by the AdaptorInfo setter.
            if (bindingPath.Contains("LinkDataAdaptor") == false && bindingPath.Contains("Adaptor"))
            {
                _parent.ForceRefreshDataAdaptorPanel(DataObject.AdaptorType, _oldAdaptorType);
            }

            if (bindingPath.Contains("Value"))
            {
                // For enumerations, the label and value of the cached selection are written back
                // so the display value and the stored value stay paired after a multi-edit.
                if (DataType == DataType.MonetaryEnumeration || DataType == DataType.Enumeration)
                {
                    DataObject.FormattedDisplayValue = _selectedEnumValue.Label;
                    DataObject.Value = _selectedEnumValue.Value;
                }
            }

            // Matching is by substring, so a path such as "DestinationScale" matches "Scale" and
            // refreshes the tags of all selected items.
            desiredPropList.ForEach(prop =>
            {
                if (bindingPath.Contains(prop))
                {
                    forceRefreshTags = true;
                }
            });

            if (forceRefreshTags)
            {
                _parent.ForceRefreshTags(selectedItems);
            }

            if (bindingPath.Contains("AdaptorInfo"))
            {
                _parent.UpdateAnchorsVisualMode(selectedItems);
            }

            // The document is marked dirty after every multi-edit, whichever property it touched.
            // This assumes a current document is present.
            _parent.CurrentDocument.IsDirty = true;
        }

        /// <summary>
        /// Reads false when the parent has no current document.
        /// </summary>
        public bool IsDPMDocument => _parent.CurrentDocument != null && _parent.CurrentDocument.IsDPMDocument;

        /// <summary>
        /// A missing document counts as locked, which makes ReadOnly_Value true.
        /// </summary>
        private bool IsDocumentLocked => _parent.CurrentDocument?.IsLocked ?? true;
    }
}
