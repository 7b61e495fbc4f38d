namespace Services.CalculationAdaptor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using Common.ViewModelInfrastructure;
    using Data;
    using Data.Enums;
    using Data.Extensions;
    using Data.Interfaces;
    using EnsureThat;
    using Services.Contracts.CalculationAdaptor;
    using Services.Contracts.Data;
    using Services.Contracts.Validation;
    using Services.Presentation.Contracts;
    using Services.Properties;
    using Telerik.Windows.Controls.Expressions;
    using Validation.Contracts.CustomValidation;
    using Validation.Contracts.ExpressionCalculator;

    /// <summary>
    /// View model for <see cref="CalculationDataAdaptorConfigurationView" />.
    /// </summary>
    public class CalculationDataAdaptorConfigurationViewModel : ViewModel, ISingleDataAdaptorConfigurationViewModel, IDataErrorInfo, IDocumentEditorStateAware
    {
        #region Fields

        /// <summary>
        /// Service to get the custom calculation categories
        /// </summary>
        private readonly ICustomCategoriesService _customCategoriesService;

        /// <summary>
        /// Custom validation service to get the calculation rule result
        /// </summary>
        private readonly ICustomValidationService _customValidationService;

        /// <summary>
        /// Expression Data service for assinging the data object to an expression.
        /// </summary>
        private readonly IExpressionDataService _expressionDataService;

        /// <summary>
        /// Data Service for validation and setting the data objects.
        /// </summary>
        private readonly IDataService _dataService;

        /// <summary>
        /// Validation service for checking if a datatype fits for an import formula
        /// </summary>
        private readonly IValidationService _validationService;

        /// <summary>
        /// Factory for Custom Validation Rules.
        /// </summary>
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;

        /// <summary>
        /// Calculation adaptor used to check the calculation for circular references
        /// </summary>
        private CalculationDataAdaptor _calculationAdaptor;

        /// <summary>
        /// Indicator of valid data adaptor value.
        /// </summary>
        private bool _isValidDataObjectValue;

        /// <summary>
        /// Keeps track of invoke save command.
        /// </summary>
        private bool _isSaving;

        /// <summary>
        /// Calculation rule of the view model
        /// </summary>
        private ICustomValidationRuleViewModel _calculationRule;

        /// <summary>
        /// Used to bind an expression
        /// </summary>
        private IExpressionDataBag _data;

        /// <summary>
        /// Custom calculation categories
        /// </summary>
        private List<EditorCategorySourceModel> _customCategories;

        /// <summary>
        /// Name of anchor based on the element name from rating report item
        /// </summary>
        private string _anchorName;

        /// <summary>
        /// Cell data type based on element's type (monetary, percentage)
        /// </summary>
        private DataType _dataType;

        /// <summary>
        /// Taxonomy ID from rating report item.
        /// </summary>
        private string _taxonomyId;

        /// <summary>
        /// Elements of the data object
        /// </summary>
        private string _elementName;

        /// <summary>
        /// Data object to be adapted.
        /// </summary>
        private IGenericDataObject _dataObject;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationDataAdaptorConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="customCategoriesService">Instance of a DI imlpementation of <see cref="ICustomCategoriesService"/>.</param>
        /// <param name="customValidationService">Instance of a DI imlpementation of <see cref="ICustomValidationService"/>.</param>
        /// <param name="expressionDataService">Instance of a DI imlpementation of <see cref="IExpressionDataService"/>.</param>
        /// <param name="dataService">Instance of a DI imlpementation of <see cref="IDataService"/>.</param>
        /// <param name="validationService">Instance of a DI imlpementation of <see cref="IValidationService"/>.</param>
        /// <param name="customValidationRuleFactory">Instance of a DI imlpementation of <see cref="ICustomValidationRuleFactory"/>.</param>
        /// <param name="documentEditorState">Instance of a DI imlpementation of <see cref="IDocumentEditorState"/>.</param>
        public CalculationDataAdaptorConfigurationViewModel(
            ICustomCategoriesService customCategoriesService,
            ICustomValidationService customValidationService,
            IExpressionDataService expressionDataService,
            IDataService dataService,
            IValidationService validationService,
            ICustomValidationRuleFactory customValidationRuleFactory,
            IDocumentEditorState documentEditorState)
        {
            // All seven services are required, and a null one fails here rather than later inside
            // a property change handler.
            Ensure.That(customCategoriesService, nameof(customCategoriesService)).IsNotNull();
            Ensure.That(customValidationService, nameof(customValidationService)).IsNotNull();
            Ensure.That(expressionDataService, nameof(expressionDataService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();

            _customCategoriesService = customCategoriesService;
            _customValidationService = customValidationService;
            _expressionDataService = expressionDataService;
            _dataService = dataService;
            _validationService = validationService;
            _customValidationRuleFactory = customValidationRuleFactory;
            DocumentEditorState = documentEditorState;
            // Save availability depends on the validation indexer, so it is queried again whenever
            // RuleExpression changes through InvalidateRequerySuggested.
            SaveCommand = new DelegateCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the customized calculation rule.
        /// </summary>
        public ICustomValidationRuleViewModel CalculationRule
        {
            get { return _calculationRule; }
            set
            {
                _calculationRule = value;
                OnPropertyChanged(nameof(CalculationRule));
            }
        }

        /// <summary>
        /// Gets or sets the RuleExpression.
        /// </summary>
        public string RuleExpression
        {
            // CalculationRule must be set before the expression editor binds, otherwise this
            // getter throws.
            get { return CalculationRule.RuleExpression; }
            set
            {
                CalculationRule.RuleExpression = value;
                OnPropertyChanged(nameof(RuleExpression));
                // Makes WPF query CanExecuteSaveCommand again, because save availability depends
                // on the new expression's validation result.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public IExpressionDataBag Data
        {
            get { return _data; }
            set
            {
                _data = value;
                OnPropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Gets or sets the custom categories.
        /// </summary>
        public List<EditorCategorySourceModel> CustomCategories
        {
            get { return _customCategories; }
            set
            {
                _customCategories = value;
                OnPropertyChanged(nameof(CustomCategories));
            }
        }

        /// <summary>
        /// Gets or sets the enum value from the RuleExpression.
        /// </summary>
        public string EnumValue { get; set; }

        /// <summary>
        /// Gets or sets the unformatted value from the RuleExpression.
        /// </summary>
        public string UnformattedValue { get; set; }

        /// <summary>
        /// Gets or sets some execution information related to the adaptor.
        /// </summary>
        public string AdaptorLastReadValue
        {
            get
            {
                // Has no null check, unlike the setter, so binding before DataObject is assigned
                // throws.
                return DataObject.AdaptorLastReadValue;
            }
            set
            {
                if (DataObject == null)
                {
                    return;
                }

                // UnformattedValue keeps the raw calculated result, and the display text takes the
                // culture formatted text when formatting gives a non-blank result. Blank formatting
                // shows the raw value instead, and save stores the raw value.
                UnformattedValue = value;
                DataObject.AdaptorLastReadValue =
                     _dataService.GetFormatCultureBasedValue(Document.FormatCulture, DataObject.Type, UnformattedValue);
                DataObject.AdaptorLastReadValue = !string.IsNullOrWhiteSpace(DataObject.AdaptorLastReadValue)
                    ? DataObject.AdaptorLastReadValue
                    : UnformattedValue;

                OnPropertyChanged(nameof(AdaptorLastReadValue));
            }
        }

        /// <summary>
        /// Gets last valid value of the data object.
        /// </summary>
        public string LastValidValue
        {
            // Formats the stored value with the document culture, so Document and DataObject must
            // both be set before this is read.
            get { return _dataService.GetFormatCultureBasedValue(Document.FormatCulture, DataObject.Type, DataObject.Value); }
        }

        /// <summary>
        /// Gets or sets the names of an anchors based on an element's name of a rating report item.
        /// </summary>
        public string AnchorName
        {
            get { return _anchorName; }
            set
            {
                _anchorName = value;
                OnPropertyChanged(nameof(AnchorName));
            }
        }

        /// <summary>
        /// Gets or sets the monetary or percentage cell data type from <see cref="DataType"/>.
        /// </summary>
        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
                OnPropertyChanged(nameof(DataType));
            }
        }

        /// <summary>
        /// Gets or sets the anchor id of a tag anchor within the configuration view.
        /// </summary>
        public string AnchorId { get; set; }

        /// <summary>
        /// Gets or sets the taxonomy ID of rating report item.
        /// </summary>
        public string TaxonomyId
        {
            get { return _taxonomyId; }
            set
            {
                _taxonomyId = value;
                OnPropertyChanged(nameof(TaxonomyId));
            }
        }

        /// <summary>
        /// Gets or sets the elements of a DataObject.
        /// </summary>
        public string ElementName
        {
            get { return _elementName; }
            set
            {
                _elementName = value;
                OnPropertyChanged(nameof(ElementName));
            }
        }

        /// <summary>
        /// Gets or sets the data object to be adapted.
        /// </summary>
        public IGenericDataObject DataObject
        {
            get
            {
                return _dataObject;
            }

            set
            {
                _dataObject = value;
                OnPropertyChanged(nameof(DataObject));
            }
        }

        /// <summary>
        /// Gets or sets the Document.
        /// </summary>
        public IRatDocument Document { get; set; }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <inheritdoc />
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        /// <inheritdoc />
        public event EventHandler<EventArgs> OpenConnectionsDialog;

        /// <inheritdoc />
        public string Title
        {
            get
            {
                return Resources.CalculationDataAdaptorConfigurationViewModelCaption;
            }
        }

        /// <inheritdoc />
        public bool CanShowDialog() => true;

        /// <inheritdoc />
        public string GetNoSingleEditAvailableMessage() => string.Empty;

        /// <inheritdoc />
        public bool IsCheckedAutoApplyParameter
        {
            get { return false; }
            set { }
        }

        /// <inheritdoc />
        public bool CanAutoApplyParameter
        {            
            get { return false; }
        }

        /// <inheritdoc />
        public bool IsNew { get; set; }

        /// <inheritdoc />
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Assigning DataObject starts the whole dialog setup. Document and AnchorId must
            // already be set, and the steps must run in this order: rule, anchors, data bag,
            // categories, display expression, result.
            if (e.PropertyName == "DataObject")
            {
                if (_calculationAdaptor == null)
                {
                    // The adaptor is fetched once and reused. Its circular reference check is
                    // needed whenever RuleExpression is validated.
                    _calculationAdaptor = (CalculationDataAdaptor)_dataService.GetAdaptor(typeof(CalculationDataAdaptor).FullName);
                }

                // The stored rule expression is kept with anchor ids (InvariantExpression). It is
                // changed to anchor names only for display, and that step needs the data bag built
                // just before.
                CalculationRule = _customValidationRuleFactory.FromXml(DataObject.Configuration["Calculation"]);
                AssignUsedAnchors();

                Data = _expressionDataService.GetExpressionData(GetAnchorsForDataBag(), Document);
                CustomCategories = new List<EditorCategorySourceModel>(_customCategoriesService.GetDataObjectsCustomCategories(AnchorId));
                RuleExpression = _expressionDataService.ConvertToExpressionWithAnchorNames(_calculationRule.InvariantExpression, _data);
                // Result is read synchronously, so this blocks the UI thread until the rule has
                // been evaluated.
                AdaptorLastReadValue = _customValidationService.GetCustomValidationRuleResult(_calculationRule, Document).Result;
            }
            else if (e.PropertyName == "RuleExpression")
            {
                // An edited expression typed with names is changed back to anchor ids before the
                // rule is evaluated. Without this step the invariant form and the used anchors
                // would be stale.
                _calculationRule.InvariantExpression = _expressionDataService.ConvertToExpressionWithAnchorIds(_calculationRule.RuleExpression, _data);
                AssignUsedAnchors();
                AdaptorLastReadValue = _customValidationService.GetCustomValidationRuleResult(_calculationRule, Document).Result;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Method to get all filtered anchors of the document. There are two groups of anchors - irrelevant and relevant.
        /// Irrelevant anchors come first, followed by the anchors available for calculation. The filtered anchors are necessary for the expression data bag to define statistical items.
        /// </summary>
        /// <returns>Returns a list of anchor ids.</returns>
        private List<string> GetAnchorsForDataBag()
        {
            if (CalculationRule == null)
            {
                return new List<string>();
            }

            var calculationAnchors = GetAnchorsForCalculation();

            // Anchors the rule refers to that are no longer in the document's calculable set come
            // first, then the calculable ones. For example, with rule anchors {X, B} and
            // calculable {A, B}, the result is [X, A, B].
            var irrelevantAnchors = CalculationRule.AnchorIds.Where(id => !calculationAnchors.Contains(id)).ToList();
            irrelevantAnchors.AddRange(calculationAnchors);

            return irrelevantAnchors;
        }

        /// <summary>
        /// Method to get all possible anchors for calculation.
        /// </summary>
        /// <returns>Returns a list of anchor ids.</returns>
        private List<string> GetAnchorsForCalculation()
        {
            var anchors = new List<string>();

            anchors.AddRange(Document.TagAnchors.GetAllAnchorIds());
            // Leaves out the edited anchor itself so it cannot appear as an operand of its own
            // calculation.
            anchors.Remove(AnchorId);
            return anchors;
        }

        /// <summary>
        /// Checks if the command can be executed.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>True if command can be executed.</returns>
        private bool CanExecuteSaveCommand(object parameter)
        {
            if (Document == null)
            {
                // With no document to validate against, saving is blocked only while a save is
                // already in progress.
                return !_isSaving;
            }

            // Save is enabled only when the expression has no circular reference error and the
            // calculated value passes value validation.
            return !_isSaving &&
                   string.IsNullOrWhiteSpace(this[nameof(RuleExpression)]) &&
                   string.IsNullOrWhiteSpace(this[nameof(AdaptorLastReadValue)]);
        }

        /// <summary>
        /// Stores the calculation configuration and the calculated value, then closes the configuration dialog with true.
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void ExecuteSaveCommand(object parameter)
        {
            // The _isSaving guard keeps a second save from starting while one is still running.
            if (_isSaving)
            {
                return;
            }

            _isSaving = true;
            AssignUsedAnchors();
            // The configuration is always stored, even when the calculated value is invalid. In
            // that case the last valid value stays unchanged.
            DataObject.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(CalculationRule).ToString();

            // _isValidDataObjectValue is set only as a side effect of the AdaptorLastReadValue
            // validation in the indexer, so that validation must have run before this check.
            if (_isValidDataObjectValue && _validationService.ValidateValue(
                Document.FormatCulture,
                AdaptorLastReadValue,
                DataObject.Type,
                string.Empty,
                string.Empty,
                Document.IsDPMDocument).IsValid)
            {
                // In DPM documents enum types store EnumValue; otherwise the unformatted
                // calculated value is stored.
                var adaptorLastReadValue = Document.IsDPMDocument && (DataType == DataType.Enumeration || DataType == DataType.QName) ? EnumValue : UnformattedValue;
                if (DataObject.Value != adaptorLastReadValue)
                {
                    DataObject.Value = adaptorLastReadValue;
                    // A changed value makes any earlier rounding adjustment obsolete, so it is
                    // reset.
                    DataObject.RoundingAdjustment = 0;
                }
            }

            // The backing field is cleared directly so the DataObject property change setup does
            // not run when the dialog closes.
            _dataObject = null;
            _isSaving = false;
            OnRequestClose(true);
        }

        /// <summary>
        /// Checks if the command can be executed.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>True if command can be executed.</returns>
        private bool CanExecuteCancelCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Orders closing of the dialog by setting the DialogResult to false
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void ExecuteCancelCommand(object parameter)
        {
            _dataObject = null;
            OnRequestClose(false);
        }

        /// <summary>
        /// Fires the dialog close request event.
        /// </summary>
        /// <param name="returnValue">The result value of the dialog.</param>
        public void OnRequestClose(bool returnValue)
        {
            RequestClose?.Invoke(this, new RequestCloseEventArgs
            {
                Value = returnValue
            });
        }
        #endregion

        /// <summary>
        /// Assigns the anchors that are used to the current adaptor.
        /// </summary>
        private void AssignUsedAnchors()
        {
            var allAnchors = GetAnchorsForCalculation();
            // An anchor counts as used when its id occurs as a substring of the invariant
            // expression. An id that is a prefix of another used id is therefore also kept.
            var obsoleteAnchors = allAnchors.Where(id => !CalculationRule.InvariantExpression.Contains(id)).ToList();
            // Anchors on the rule that are not calculable are kept, and they are put after the
            // used calculable ones.
            var irrelevantAnchors = CalculationRule.AnchorIds.Where(id => !allAnchors.Contains(id)).ToList();

            obsoleteAnchors.ForEach(id => allAnchors.Remove(id));
            CalculationRule.AnchorIds.Clear();
            CalculationRule.AnchorIds.AddRange(allAnchors);
            CalculationRule.AnchorIds.AddRange(irrelevantAnchors);
        }

        /// <summary>
        /// Implements <see cref="IDataErrorInfo.Error"/> method.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Implements <see cref="IDataErrorInfo.this"/> method.
        /// </summary>
        /// <param name="columnName">Column name of the view model to validate.</param>
        /// <returns>Error message or empty string.</returns>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(AdaptorLastReadValue))
                {
                    // The flag is reset before every check, so it is true only after the latest
                    // value validation succeeded.
                    _isValidDataObjectValue = false;

                    // An empty expression counts as no error, and the validity flag stays false,
                    // so save then leaves the stored value unchanged.
                    if (string.IsNullOrEmpty(RuleExpression))
                    {
                        return string.Empty;
                    }

                    // Validation also rewrites CalculationRule.AnchorIds, because a WPF validation
                    // read changes rule state.
                    AssignUsedAnchors();

                    if (DataObject == null)
                    {
                        return "Invalid Value";
                    }

                    // The raw UnformattedValue is validated, not the formatted display text.
                    var result = _validationService.ValidateValue(
                        Document.FormatCulture,
                        UnformattedValue,
                        DataObject.Type,
                        string.Empty,
                        string.Empty,
                        Document.IsDPMDocument);

                    if (!result.IsValid)
                    {
                        return result.ValidationMessage;
                    }

                    _isValidDataObjectValue = true;
                }
                else if (columnName == nameof(RuleExpression))
                {
                    if (string.IsNullOrEmpty(RuleExpression))
                    {
                        return string.Empty;
                    }

                    AssignUsedAnchors();
                    // Returns an empty string or null when there is no cycle, and an error message
                    // otherwise. The anchor list must be current, which is why AssignUsedAnchors
                    // runs first.
                    return _calculationAdaptor.ValidateCalculationAdaptorForCircularReferences(Document, CalculationRule.AnchorIds, AnchorId, CalculationRule);
                }

                return string.Empty;
            }
        }

        /// <inheritdoc />
        public IDocumentEditorState DocumentEditorState { get; }
    }
}
