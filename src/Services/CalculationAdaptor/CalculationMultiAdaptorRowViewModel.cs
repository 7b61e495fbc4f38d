/*
 * Backs one row of a multi-adaptor calculation setup by tying a tag anchor's data object to a
 * calculation rule whose result is evaluated into that object. Services come from the Unity
 * container fetched through the service locator. The parent configuration supplies the document
 * and decodes expressions. OnPropertyChangedExpression loads the rule from the data object's
 * Calculation entry and builds its data bag, ValidateRow evaluates and validates the result and on
 * Pass writes it into the data object, and CommitExpressionValue writes the edited Expression back
 * and serializes the rule. Status and last-read value live on the data object, whose change events
 * are forwarded to the row's derived properties.
 */
using Common;
using Common.Enums;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using CommonServiceLocator;
using Unity;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TaxonomyData;
using Validation.Contracts.CustomValidation;
using Validation.Contracts.ExpressionCalculator;

namespace Services.CalculationAdaptor
{
    public class CalculationMultiAdaptorRowViewModel : ViewModel, IProcessableRow
    {
        private IUnityContainer _container;
        /// <summary>
        /// Supplies the document (format culture, DPM flag, anchors, tags) and DecodeExpression;
        /// Position tolerates it being null, but the other members that read the document need it
        /// set.
        /// </summary>
        private CalculationMultiAdaptorConfigurationViewModel _parent;
        private readonly CalculationDataAdaptor _calculationAdaptor;
        private IValidationService _validationService;
        private IDataService _dataService;
        private readonly ICustomValidationService _customValidation;
        private readonly IExpressionDataService _expressionDataService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;

        /// <summary>
        /// Reads straight from Anchor, so Anchor must be assigned before the data bag is built in
        /// GetVisibleValidAndDeletedAnchorsForDataBag.
        /// </summary>
        public string AnchorId
        {
            get
            {
                return Anchor.Id;
            }
        }

        string _elementName;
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

        DataType _dataType;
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

        string _taxonomyId;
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

        string _containerName;
        public string ContainerName
        {
            get
            {
                return _containerName;
            }
            set
            {
                SetValue(ref _containerName, value, "ContainerName");
            }
        }

        IGenericDataObject _dataObject;
        public IGenericDataObject DataObject
        {
            get
            {
                return _dataObject;
            }
            // Uses the weak PropertyChangedEventManager with an empty property name, so every
            // property change of the object is forwarded without the object keeping this row
            // alive; the old object is detached first so only the current one's changes reach
            // _dataObject_PropertyChanged.
            set
            {
                if (_dataObject != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_dataObject, _dataObject_PropertyChanged, string.Empty);
                }

                _dataObject = value;

                if (_dataObject != null)
                {
                    PropertyChangedEventManager.AddHandler(_dataObject, _dataObject_PropertyChanged, string.Empty);
                }

                OnPropertyChanged("DataObject");
            }
        }

        public ITagAnchor Anchor { get; set; }

        public string AnchorIndex { get; set; }
        public string TablePosition { get; set; }
        ICustomValidationRuleViewModel _calculationRule;
        public ICustomValidationRuleViewModel CalculationRule
        {
            get
            {
                return _calculationRule;
            }
            set
            {
                _calculationRule = value;
                OnPropertyChanged("CalculationRule");
            }
        }

        /// <summary>
        /// Proxies the rule's RuleExpression, so it needs CalculationRule set; setting it changes
        /// the rule at once, unlike Expression, which reaches the rule only through
        /// CommitExpressionValue.
        /// </summary>
        public string FinalExpression
        {
            get
            {
                return CalculationRule.RuleExpression;
            }
            set
            {
                CalculationRule.RuleExpression = value;
                OnPropertyChanged("FinalExpression");
            }
        }

        /// <summary>
        /// Editable copy of the decoded expression; it is refilled whenever CalculationRule is
        /// assigned and written back only by CommitExpressionValue.
        /// </summary>
        string _expression;
        public string Expression
        {
            get
            {
                return _expression;
            }
            set
            {
                _expression = value;
                OnPropertyChanged("Expression");
            }
        }

        IExpressionDataBag _data;
        public IExpressionDataBag Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Outside DPM documents this reads as the resource label followed by AnchorIndex, for
        /// example the label then 3; for DPM documents, or with no parent, it is TablePosition as
        /// stored.
        /// </summary>
        public string Position
        {
            get
            {
                var formattedPosition = string.Empty;
                if (_parent != null && !_parent.Document.IsDPMDocument)
                    formattedPosition = string.Format("{0} {1}", Services.Properties.Resources.CalculationMultiAdaptorRowViewModelPositonLabel, AnchorIndex);
                else
                    formattedPosition = TablePosition;

                return formattedPosition;
            }
        }

        string _lastReadEnumValue;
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
        /// Stored on the data object, not the row; with no data object the setter drops the value
        /// but still raises both notifications, while the getter needs a data object.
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
        /// For DPM date or enumeration rows the text in LastReadEnumValue is shown instead of
        /// LastReadValue; either way it goes through the document's format culture only while
        /// LastReadValueValid is true and is returned raw otherwise.
        /// </summary>
        public string LastReadValueFormatted
        {
            get
            {
                if (LastReadValueValid)
                {
                    if ((_parent.Document.IsDPMDocument) && ((DataType == DataType.Date) || (DataType == DataType.Enumeration)))
                    {
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadEnumValue);
                    }
                    else
                    {
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, LastReadValue);
                    }
                }
                else
                {
                    return (_parent.Document.IsDPMDocument) && ((DataType == DataType.Date) || (DataType == DataType.Enumeration)) ? LastReadEnumValue : LastReadValue;
                }
            }
        }

        /// <summary>
        /// For DPM date or enumeration rows the data object's FormattedDisplayValue is formatted;
        /// every other case formats its raw Value, so both a parent and a data object are required.
        /// </summary>
        public string SourceValue
        {
            get
            {
                if (_parent.Document.IsDPMDocument)
                {
                    if ((DataType == DataType.Enumeration) || (DataType == DataType.Date))
                    {
                        return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.FormattedDisplayValue);
                    }
                }

                return _dataService.GetFormatCultureBasedValue(_parent.Document.FormatCulture, DataObject.Type, DataObject.Value);
            }
        }

        public DataAdaptorStatus Status
        {
            get
            {
                // With no data object the status reads as Unvalidated, and the setter then only
                // raises the change.
                return DataObject == null ? DataAdaptorStatus.Unvalidated : DataObject.AdaptorStatus;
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

        bool _lastReadValueValid;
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

        bool _ruleExpressionValid;
        public bool RuleExpressionValid
        {
            get
            {
                return _ruleExpressionValid;
            }
            set
            {
                _ruleExpressionValid = value;
                OnPropertyChanged("RuleExpressionValid");
            }
        }

        public CalculationMultiAdaptorRowViewModel(CalculationMultiAdaptorConfigurationViewModel parent)
        {
            // Each service is resolved once here from the container; apart from the parent, the
            // caller passes nothing in.
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _parent = parent;
            _validationService = _container.Resolve<IValidationService>();
            _dataService = _container.Resolve<IDataService>();
            _customValidation = _container.Resolve<ICustomValidationService>();
            _expressionDataService = _container.Resolve<IExpressionDataService>();
            _calculationAdaptor = _container.Resolve<CalculationDataAdaptor>();
            _customValidationRuleFactory = _container.Resolve<ICustomValidationRuleFactory>();
            Status = DataAdaptorStatus.Unvalidated;
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // After notifying listeners, an assignment of CalculationRule decodes the rule's
            // invariant expression with the current Data, so Data must be set first; the nested
            // FinalExpression notification re-enters this method but does not match, so it stops
            // there.
            base.OnPropertyChanged(e);
            if ((e.PropertyName == "CalculationRule") && (CalculationRule != null))
            {
                CalculationRule.RuleExpression = _parent.DecodeExpression(Data, CalculationRule.InvariantExpression);
                Expression = CalculationRule.RuleExpression;
                OnPropertyChanged("FinalExpression");
            }
        }

        private EnumMember GetEnumMember(string valueToLookFor)
        {
            // Returns EnumMember.Empty without a lookup when there is no data object or the text
            // is empty; otherwise the trimmed text is matched against each member's label or value
            // and the first hit is returned, or null when none matches, so " Yes " matches a
            // member labelled Yes.
            if (DataObject != null && !string.IsNullOrEmpty(valueToLookFor))
            {
                var members = _validationService.GetEnumerationMembers(DataObject.Type, TaxonomyId, ElementName, _parent.Document.IsDPMDocument);
                return members.Where(mem => mem.Label == valueToLookFor.Trim() || mem.Value == valueToLookFor.Trim()).FirstOrDefault();
            }

            return EnumMember.Empty;
        }

        private List<string> GetValidAnchorsForCalculation(string rowAnchorID)
        {
            // Copies every anchor id of the document and removes the first occurrence of this
            // row's own id, leaving the row's anchor out of the candidates.
            List<string> validAnchorIds = new List<string>();
            validAnchorIds.AddRange(_parent.Document.TagAnchors.GetAllAnchorIds());
            validAnchorIds.Remove(rowAnchorID);

            return validAnchorIds;
        }

        private void _dataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raises the row-level properties derived from the data object's Value and
            // AdaptorLastReadValue; other changes are ignored.
            if (e.PropertyName == "Value")
            {
                OnPropertyChanged("SourceValue");
            }

            if (e.PropertyName == "AdaptorLastReadValue")
            {
                OnPropertyChanged("LastReadValueFormatted");
            }
        }

        internal DataAdaptorStatus ValidateAndGetDataAdaptorStatus(string lastReadValue)
        {
            // Starts at Fail and becomes Pass only if the value validates against the data
            // object's type and the first tag's element and taxonomy; an anchor with no tags
            // validates with empty element and taxonomy ids.
            DataAdaptorStatus newDataAdaptorStatus = DataAdaptorStatus.Fail;

            // Get the ElementName of the first tag of the Anchor.
            var firstTagId = Anchor.Tags.DefaultIfEmpty(null).First();
            string elementName = string.Empty;
            string taxonomyId = string.Empty;
            if (firstTagId != null)
            {
                var firstXbrlTag = _parent.Document.XbrlTags.Find(firstTagId);
                elementName = firstXbrlTag.ElementName;
                taxonomyId = firstXbrlTag.TaxonomyId;
            }

            if (_validationService.ValidateValue(_parent.Document.FormatCulture, lastReadValue, this.DataObject.Type, elementName, taxonomyId, _parent.Document.IsDPMDocument).IsValid)
            {
                newDataAdaptorStatus = DataAdaptorStatus.Pass;
            }

            return newDataAdaptorStatus;
        }

        internal void ValidateRow()
        {
            // Without a data bag the result is empty text; otherwise the rule is evaluated against
            // the parent document and its result stored as the last-read value on the data object.
            this.LastReadValue = this.Data == null ? string.Empty : _customValidation.GetCustomValidationRuleResult(this.CalculationRule, _parent.Document).Result;
            var valueToSet = this.LastReadValue;
            // DPM date and enumeration results are mapped from label to member value before
            // validation, so a result Yes whose member has value x1 is validated and stored as x1;
            // text with no matching member is kept as it is.
            if (_parent.Document.IsDPMDocument)
            {
                if (DataType == DataType.Enumeration || DataType == DataType.Date)
                {
                    EnumMember enumMemberToMatch = GetEnumMember(valueToSet);
                    if (enumMemberToMatch?.Value != null)
                    {
                        valueToSet = enumMemberToMatch.Value;
                    }
                }
            }

            // The status setter writes through to the data object; a Fail leaves Value and the
            // valid flag untouched.
            Status = ValidateAndGetDataAdaptorStatus(valueToSet);
            if (Status == DataAdaptorStatus.Pass)
            {
                // Writes only when the stored value differs from the evaluated text, avoiding a
                // needless Value change.
                if (DataObject.Value != LastReadValue)
                {
                    DataObject.Value = valueToSet;
                }

                // Sets the backing field directly, so LastReadValueFormatted switches to culture
                // formatting on its next read.
                _lastReadValueValid = true;
            }
        }

        internal void CommitExpressionValue()
        {
            // Skipped entirely without a data object; otherwise Expression replaces the rule's
            // expression and the rule is serialized to XML under the Calculation key, the same
            // entry OnPropertyChangedExpression reads.
            if (DataObject != null)
            {
                this.CalculationRule.RuleExpression = Expression;
                this.DataObject.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(_calculationRule).ToString();
            }
        }

        internal void OnPropertyChangedExpression()
        {
            // Data is built first because assigning CalculationRule decodes with it, and the
            // anchor list is taken while the previous rule is still set, so that rule's referenced
            // anchor ids are included in the bag.
            Data = _expressionDataService.GetExpressionData(GetVisibleValidAndDeletedAnchorsForDataBag(), _parent.Document);
            CalculationRule = _customValidationRuleFactory.FromXml(DataObject.Configuration["Calculation"]);
            // Sets RuleExpression on the new rule directly; Expression keeps the value copied
            // during the CalculationRule notification.
            CalculationRule.RuleExpression = _parent.DecodeExpression(Data, CalculationRule.InvariantExpression);
        }

        private IEnumerable<string> GetVisibleValidAndDeletedAnchorsForDataBag()
        {
            // Without a rule the bag covers every other anchor; with one, the rule's own anchor
            // ids are appended and duplicates removed, so anchors the rule refers to that are not
            // among the document's anchors still get an entry.
            var visibleValidAnchors = GetValidAnchorsForCalculation(this.AnchorId);
            if (CalculationRule == null)
            {
                return visibleValidAnchors;
            }
            return visibleValidAnchors.Concat(CalculationRule.AnchorIds).Distinct();
        }
    }
}
