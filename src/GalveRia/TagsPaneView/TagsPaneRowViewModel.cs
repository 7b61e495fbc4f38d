namespace GalveRia.TagsPaneView
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;

    using Common;
    using Common.Extensions;
    using Common.ViewModelInfrastructure;

    using Data;
    using Data.Enums;
    using Data.Interfaces;

    using EnsureThat;

    using log4net;

    using GalveRia.Properties;
    using GalveRia.TaggingInfrastructure;

    using Services.Contracts.Taxonomy;
    using Services.Contracts.Validation;
    using Services.Contracts.CurrentDocument;

    using TaxonomyData;
    using TaxonomyData.Enums;

    /// <summary>
    /// The tags pane row view model.
    /// </summary>
    public class TagsPaneRowViewModel : ViewModel
    {
        #region Static Fields

        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(TagsPaneRowViewModel));

        #endregion

        #region Fields

        /// <summary>
        /// The anchor index.
        /// </summary>
        private string _anchorIndex;

        /// <summary>
        /// DisplayItem Property Bac
        /// </summary>
        private IXbrlTag _displayItem;

        /// <summary>
        /// The Live Flag.
        /// </summary>
        private bool _isLive;

        /// <summary>
        /// The numeric value.
        /// </summary>
        private string _numericValue;

        /// <summary>
        /// The owner.
        /// </summary>
        private readonly TagsPaneViewModel _parent;

        /// <summary>
        /// The primary tag.
        /// </summary>
        private string _primaryTag;

        /// <summary>
        /// report text.
        /// </summary>
        private IGenericDataObject _reportTextDataObject;

        /// <summary>
        /// The secondary tags.
        /// </summary>
        private string _secondaryTags;

        /// <summary>
        /// The taxonomy service.
        /// </summary>
        private readonly ITaxonomyService _taxonomyService;
        private readonly IValidationService _validationService;
        private readonly ICurrentDocumentService _currentDocumentService;

        /// <summary>
        /// Xbrl val setter (not a dependency property)
        /// </summary>
        private IGenericDataObject _xbrlValueDataObject;
        private string _groupInfo;
        #endregion

        #region Constructors and Destructors
        public TagsPaneRowViewModel(TagsPaneViewModel parent, ITaxonomyService taxonomyService, IValidationService validationService, ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(parent, "parent").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            _parent = parent;
            _taxonomyService = taxonomyService;
            _validationService = validationService;
            _currentDocumentService = currentDocumentService;
        }

        /// <summary>
        /// Once the row is live, processes the property change on the dispatcher and informs the parent of it.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Before GoLive is called, every notification is dropped, including the cascades in
            // ProcessPropertyChanged. Populating a row during setup therefore raises no work.
            if (!_isLive)
            {
                return;
            }

            // Runs synchronously on the dispatcher so that bindings and the dependent
            // notifications raised in ProcessPropertyChanged happen on the UI thread before the
            // parent is told.
            Dispatcher.Invoke(delegate
                {
                    ProcessPropertyChanged(e);
                });

            // The parent is informed after the row has finished its own updates, so it sees the
            // row's refreshed state.
            _parent.UpdateTagsRows(e.PropertyName);
        }
        #endregion

        #region Properties
        public IGenericDataObject ReportTextDataObject
        {
            get
            {
                return _reportTextDataObject;
            }

            set
            {
                // Uses weak event subscriptions so the data object does not keep this row alive.
                // The old handler is removed first so that one object never holds two
                // subscriptions from this row.
                if (_reportTextDataObject != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_reportTextDataObject, _reportTextDataObject_PropertyChanged, string.Empty);
                }

                _reportTextDataObject = value;

                if (_reportTextDataObject != null)
                {
                    PropertyChangedEventManager.AddHandler(_reportTextDataObject, _reportTextDataObject_PropertyChanged, string.Empty);
                }

                OnPropertyChanged("ReportTextDataObject");
                // Only numeric tags are recalculated here. Other types are derived on read from
                // InterpretedValue.
                UpdateInterpretedValue();
            }
        }

        public IGenericDataObject XbrlValueDataObject
        {
            get
            {
                return _xbrlValueDataObject;
            }

            set
            {
                if (_xbrlValueDataObject != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_xbrlValueDataObject, _xbrlValueDataObject_PropertyChanged, string.Empty);
                }

                _xbrlValueDataObject = value;

                if (_xbrlValueDataObject != null)
                {
                    PropertyChangedEventManager.AddHandler(_xbrlValueDataObject, _xbrlValueDataObject_PropertyChanged, string.Empty);
                }

                OnPropertyChanged("XbrlValueDataObject");
                // InterpretedValue is raised directly because enumeration labels are read from
                // this object.
                OnPropertyChanged(() => InterpretedValue);
            }
        }

        /// <summary>
        ///     Gets or sets the display item.
        /// </summary>
        public IXbrlTag DisplayItem
        {
            get
            {
                return _displayItem;
            }

            set
            {
                if (_displayItem != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_displayItem, _displayItem_PropertyChanged, string.Empty);
                }

                _displayItem = value;

                if (_displayItem != null)
                {
                    PropertyChangedEventManager.AddHandler(_displayItem, _displayItem_PropertyChanged, string.Empty);
                }

                OnPropertyChanged("DisplayItem");
            }
        }

        /// <summary>
        /// Gets the XBRL footnote.
        /// </summary>
        /// <value>
        /// The XBRL footnote.
        /// </value>
        public IXbrlFootnote XbrlFootnote
        {
            get
            {
                // Returns null when the display item has no footnote id.
                return DisplayItem.FootnoteId.MatchResult(footnoteId => _currentDocumentService.CurrentDocument.XbrlFootnotes.Find(footnoteId), (IXbrlFootnote)null);
            }
        }

        /// <summary>
        /// Gets or sets the numeric value.
        /// </summary>
        public string NumericValue
        {
            get
            {
                return _numericValue;
            }

            set
            {
                if (_numericValue != value)
                {
                    _numericValue = value;
                    OnPropertyChanged("NumericValue");
                    OnPropertyChanged(() => InterpretedValue);
                }
            }
        }

        /// <summary>
        ///     Gets the taxonomy name.
        /// </summary>
        public string TaxonomyName
        {
            get
            {
                // Falls back to the schema name when the taxonomy service does not know the id.
                if (_taxonomyService != null)
                {
                    ApplicationTaxonomy taxonomy = _taxonomyService.GetTaxonomy(DisplayItem.TaxonomyId);
                    return taxonomy != null ? taxonomy.DisplayName : DisplayItem.TaxonomySchemaName;
                }

                return DisplayItem.TaxonomySchemaName;
            }
        }

        /// <summary>
        /// Gets the interpreted value.
        /// </summary>
        public string InterpretedValue
        {
            get
            {
                switch (DisplayItem.DataType)
                {
                    case DataType.Numeric:
                        return NumericValue;
                    case DataType.Enumeration:
                        return GetEnumerationInterpretedValue();
                    case DataType.Text:
                        return ReportTextDataObject == null ? string.Empty : ReportTextDataObject.FormattedDisplayValue;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the balance.
        /// </summary>
        public BalanceType Balance
        {
            get
            {
                if (DisplayItem.DataType != DataType.Numeric)
                {
                    return BalanceType.NotApplicable;
                }

                // Only numeric tags have a balance. Every other type reports NotApplicable, whatever the
                // taxonomy says.
                return _parent.GetBalanceForTag(ReportTextDataObject, DisplayItem);
            }
        }

        /// <summary>
        /// Gets or sets the primary tag.
        /// </summary>
        public string PrimaryTag
        {
            get
            {
                return _primaryTag;
            }

            set
            {
                _primaryTag = value;
                OnPropertyChanged("PrimaryTag");
            }
        }

        /// <summary>
        /// Gets or sets the secondary tags.
        /// </summary>
        public string SecondaryTags
        {
            get
            {
                return _secondaryTags;
            }

            set
            {
                _secondaryTags = value;
                OnPropertyChanged("SecondaryTags");
            }
        }

        /// <summary>
        /// Gets or sets the anchor index.
        /// </summary>
        public string AnchorIndex
        {
            get
            {
                return _anchorIndex;
            }

            set
            {
                // Dependent properties are raised only when the value actually changed.
                if (!SetValue(ref _anchorIndex, value, "AnchorIndex"))
                {
                    return;
                }

                OnPropertyChanged("AnchorPosition");
                OnPropertyChanged("IsOrphaned");
            }
        }

        public bool IsOrphaned
        {
            // In DPM mode rows are placed by table position, so a missing anchor does not count as
            // orphaned.
            get { return !_parent.IsDPMMode && string.IsNullOrWhiteSpace(AnchorIndex); }
        }

        public string TablePosition { get; set; }

        /// <summary>
        /// Gets the anchor position.
        /// </summary>
        public string AnchorPosition
        {
            get
            {
                // In DPM mode the table position replaces the anchor text.
                if (_parent == null || _parent.IsDPMMode)
                {
                    return TablePosition;
                }

                return string.Format("{0} {1}", Resources.TagsPaneViewContainersGridViewPositionColumnDataTemplateTextblockContent, AnchorIndex);
            }
        }

        /// <summary>
        ///     Gets the taxonomy node.
        /// </summary>
        public TaxonomyNode TaxonomyNode
        {
            get
            {
                return _parent.GetTaxonomyNode(DisplayItem.TupleRef);
            }
        }
        public string GroupInfo 
        {
            get
            {
                // Cached after the first non-empty lookup. UpdateGroupInfo forces a refresh when
                // the tuple changes.
                if (string.IsNullOrEmpty(_groupInfo))
                {
                    _groupInfo = _parent.GetGroupInfo(DisplayItem.TupleRef);
                }
                return _groupInfo;
            }
        }

        public IXbrlDisplayItem Item
        {
            get { return DisplayItem; }
        }

        /// <summary>
        /// Gets the base balance for the row.
        /// </summary>
        /// <remarks>
        /// This will return the balance for the tag whilst ignoring any additional tags.
        /// </remarks>
        public BalanceType BaseBalance { get; private set; }
        #endregion

        /// <summary>
        /// Updates the numeric value.
        /// </summary>
        private void UpdateNumericValue()
        {
            try
            {
                // Without both a tag and report text there is nothing to format, and the current
                // NumericValue is kept.
                if (DisplayItem == null || ReportTextDataObject == null)
                {
                    return;
                }

                string taxonomyId = DisplayItem.TaxonomyId;

                IGenericDataObject textValue = ReportTextDataObject;
                if (textValue == null)
                {
                    return;
                }

                System.IComparable originalValue = _parent.GetUpdatedNumericValue(textValue, taxonomyId, DisplayItem.UseReversedSignageConvention);
                var cultureInfo = new CultureInfo(_parent.FormatCulture);

                // When the parent gives no numeric value, the previous text is left unchanged
                // rather than being cleared.
                if (originalValue == null)
                {
                    return;
                }

                if (DisplayItem.DataType == DataType.Numeric)
                {
                    if (!string.IsNullOrEmpty(textValue.Value))
                    {
                        // Round off decimals
                        decimal roundedValue = Convert.ToDecimal(Math.Round(Convert.ToDecimal(originalValue) / Convert.ToDecimal(Math.Pow(10, textValue.DestinationScale.Value)) * Convert.ToDecimal(Math.Pow(10, textValue.DisplayFormat.SignificantDecimals)), 0)) / (Convert.ToDecimal(Math.Pow(10, textValue.DisplayFormat.SignificantDecimals))) * (Convert.ToDecimal(Math.Pow(10, textValue.DestinationScale.Value)));

                        // The number of decimals shown is the significant decimals minus the
                        // scale, floored at zero. With scale 3 and 1 significant decimal it is 0.
                        // With scale -2 and 1 significant decimal it is 3, so a value scaled to
                        // hundredths keeps its extra digits.
                        int significantDecimals;
                        
                        if (ReportTextDataObject.DestinationScale.Value > ReportTextDataObject.DisplayFormat.SignificantDecimals)
                        {
                            significantDecimals = 0;
                        }
                        else if (ReportTextDataObject.DestinationScale.Value < 0)
                        {
                            significantDecimals = Convert.ToInt32(Math.Abs(ReportTextDataObject.DestinationScale.Value) + ReportTextDataObject.DisplayFormat.SignificantDecimals);
                        }
                        else
                            significantDecimals = (int)ReportTextDataObject.DisplayFormat.SignificantDecimals - ReportTextDataObject.DestinationScale.Value;
                        // The "N" format adds group separators from the parent's FormatCulture, so
                        // the text depends on culture and cannot be parsed back as invariant.
                        NumericValue = roundedValue.ToString(string.Format("N{0}", significantDecimals), cultureInfo);
                    }
                    else
                    {
                        NumericValue = string.Empty;
                    }
                }
                else
                {
                    // For non-numeric data types the value is read from the parent again and
                    // converted as it stands, without scale or rounding.
                    NumericValue = _parent.GetUpdatedNumericValue(textValue, taxonomyId, DisplayItem.UseReversedSignageConvention).TryConvertNumberToString(cultureInfo).OrValue(string.Empty);
                }
            }
            catch
            {
                NumericValue = string.Empty;
            }
        }

        /// <summary>
        /// Updates the group information.
        /// </summary>
        public void UpdateGroupInfo()
        {
            _groupInfo = _parent.GetGroupInfo(DisplayItem.TupleRef);
            OnPropertyChanged(() => GroupInfo);
        }

        /// <summary>
        /// Updates the primary and sec
        /// </summary>
        public void UpdatePrimaryAndSecondaryTagsLabels()
        {
            try
            {
                var newPrimaryTag = TaggingHelper.GetPrimaryTagDisplayValue(DisplayItem, _taxonomyService);
                // The taxonomy lookup for the base balance runs only when the primary tag label
                // changes. If no node is found, the previous BaseBalance is kept.
                if (newPrimaryTag != PrimaryTag)
                {
                    PrimaryTag = newPrimaryTag;
                    var pt = _parent.FindTaxonomyNode(DisplayItem.ElementName, DisplayItem.TaxonomyId);
                    if (pt != null)
                        BaseBalance = pt.Balance;
                }
                // Secondary tags are always refreshed, because they can change while the primary
                // tag stays the same.
                SecondaryTags = TaggingHelper.GetSecondaryTagsDisplayValue(DisplayItem, _parent.CurrentDocument, _taxonomyService);
                
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so that one bad row does not stop the refresh of
                // the pane.
                Log.ErrorFormat("Recovered exception in TagsPaneRowViewModel.UpdatePrimaryAndSecondaryTagsLabels : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Updates the interpreted value.
        /// </summary>
        public void UpdateInterpretedValue()
        {
            // Skipped while the parent blocks tag pane updates.
            if (!_parent.CanUpdateTagsPane || DisplayItem == null || DisplayItem.DataType != DataType.Numeric)
            {
                return;
            }

            // only update the numeric value.
            // all others are calculated when objects change or are bound directly to above.
            UpdateNumericValue();
        }

        /// <summary>
        /// Called once the row is fully set up. Notifications after this point are dispatched and
        /// passed to the parent.
        /// </summary>
        public void GoLive()
        {
            _isLive = true;
        }

        /// <summary>
        /// Processes the property changed.
        /// </summary>
        private void ProcessPropertyChanged(PropertyChangedEventArgs e)
        {
            // The base notification is raised first, so bindings update even when the parent
            // blocks the dependent refresh below.
            base.OnPropertyChanged(e);
            if (!_parent.CanUpdateTagsPane)
            {
                return;
            }

            // If the displayitem has been updated then we need to update the following bindings on the row
            switch (e.PropertyName)
            {
                // A new or changed DisplayItem changes every derived label. Like
                // UpdatePrimaryAndSecondaryTagsLabels, this path keeps the previous BaseBalance
                // when FindTaxonomyNode returns null.
                case "DisplayItem":
            
                    OnPropertyChanged(() => ReportTextDataObject);
                    OnPropertyChanged(() => XbrlFootnote);
                    PrimaryTag = TaggingHelper.GetPrimaryTagDisplayValue(DisplayItem, _taxonomyService);
                    SecondaryTags = TaggingHelper.GetSecondaryTagsDisplayValue(DisplayItem, _parent.CurrentDocument, _taxonomyService);
                    var node = _parent.FindTaxonomyNode(DisplayItem.ElementName, DisplayItem.TaxonomyId);
                    if (node != null)
                        BaseBalance = node.Balance;
                    break;
                case "ReportTextDataObject":
                    // The numeric text is recomputed before Balance is raised, so both reflect the
                    // same report text.
                    UpdateNumericValue();
                    OnPropertyChanged(() => Balance);    
                    break;
                case "XbrlValueDataObject":
                    OnPropertyChanged(() => InterpretedValue);
                    break;
                case "AnchorIndex":
                    OnPropertyChanged(() => AnchorPosition);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the DisplayItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _displayItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While the parent blocks updates, changes from the source objects are ignored and are
            // not replayed later.
            if (!_parent.CanUpdateTagsPane)
            {
                return;
            }

            OnPropertyChanged(() => TaxonomyNode);
            OnPropertyChanged(() => GroupInfo);
            // Raising DisplayItem goes through ProcessPropertyChanged and rebuilds the labels,
            // footnote and base balance.
            OnPropertyChanged(() => DisplayItem);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the XbrlValueDataObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _xbrlValueDataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_parent.CanUpdateTagsPane)
            {
                return;
            }

            // Routed through the XbrlValueDataObject notification so that ProcessPropertyChanged
            // refreshes InterpretedValue.
            OnPropertyChanged(() => XbrlValueDataObject);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the ReportTextDataObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _reportTextDataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_parent.CanUpdateTagsPane)
            {
                return;
            }

            // Let the rest of the row know about any changes in the value
            OnPropertyChanged(() => ReportTextDataObject);
        }

        private string GetEnumerationInterpretedValue()
        {
            // Shows the member label that matches the stored value. When no member matches, the
            // raw value is shown instead. SingleOrDefault throws if two members share the same
            // value.
            return _validationService.GetEnumerationMembers(DisplayItem.XbrlTypeName, DisplayItem.TaxonomyId, string.Empty, _currentDocumentService.CurrentDocument.IsDPMDocument).SingleOrDefault(x => x.Value == XbrlValueDataObject.Value)?.Label ?? XbrlValueDataObject.Value;
        }
    }
}
