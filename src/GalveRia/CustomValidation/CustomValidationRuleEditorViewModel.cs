/*
 * Backs a dialog that edits one custom validation rule. The caller sets Rule, and sets EditId when
 * editing an existing rule; setting Rule loads expression data for the rule's anchor ids and shows
 * its invariant expression with anchor names. The view's data-error lookups drive validation.
 * Looking up the name checks it for uniqueness against the document's rules, captured when the
 * model is built. Looking up the expression converts it back to anchor ids and evaluates it for
 * the selected rule type. Both results feed FormIsValid, which gates SaveCommand, while Save and
 * Cancel raise RequestClose with true or false.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using GalveRia.Commands.Contracts;
using GalveRia.Properties;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Validation.Contracts.CustomValidation;
using Validation.Contracts.ExpressionCalculator;
using System.Collections.Generic;
using Common;
using Telerik.Windows.Controls.Expressions;

namespace GalveRia.CustomValidation
{
    public class CustomValidationRuleEditorViewModel : ViewModel, IDataErrorInfo, IDocumentEditorStateAware
    {
        private readonly ICustomValidationService _customValidationService;
        private readonly IExpressionDataService _expressionDataService;
        private readonly ICurrentDocumentService _currentDocumentService;
        /// <summary>
        /// Written only by IsValid and the indexer, so both stay false, and Save stays disabled,
        /// until the bound properties have been validated at least once.
        /// </summary>
        private bool _isNameValid;
        private bool _isExpressionResultValid;
        /// <summary>
        /// Copied into a list in the constructor, so rules added to the document afterwards are not
        /// seen by the name check.
        /// </summary>
        private readonly List<ICustomValidationRuleViewModel> _rulesCollection;
        private CustomValidationRuleType _selectedRuleType;
        private ObservableCollection<CustomValidationRuleType> _ruleTypes;
        private bool _expressionChanged;
        private bool _ruleNameChanged;
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public CustomValidationRuleType SelectedRuleType
        {
            get => _selectedRuleType;
            set
            {
                _selectedRuleType = value;
                OnPropertyChanged("SelectedRuleType");
            }
        }

        public ObservableCollection<CustomValidationRuleType> RuleTypes
        {
            get => _ruleTypes;
            set
            {
                _ruleTypes = value;
                OnPropertyChanged("RuleTypes");
            }
        }

        public bool IsEnabledRuleTypes
        {
            get
            {
                // The rule type can be changed only when a document is open and that document is
                // not flagged IsDPMDocument.
                return _currentDocumentService.CurrentDocument != null && !_currentDocumentService.CurrentDocument.IsDPMDocument;
            }
        }

        public bool ExpressionChanged
        {
            get => _expressionChanged;
            set
            {
                _expressionChanged = value;
                OnPropertyChanged("ExpressionChanged");
            }
        }

        public bool RuleNameChanged
        {
            get => _ruleNameChanged;
            set
            {
                _ruleNameChanged = value;
                OnPropertyChanged("RuleNameChanged");
            }
        }

        /// <summary>
        /// When set, IsValid leaves the rule with this id out of the duplicate-name check.
        /// </summary>
        public Guid? EditId { get; set; }

        public string ExpressionName {
            // ExpressionName and RuleExpression read and write through Rule, so Rule must be set
            // before they are used.
            get => Rule.Name;
            set
            {
                Rule.Name = value;
                OnPropertyChanged("ExpressionName");
            }
        }

        public ICustomValidationRuleViewModel Rule
        {
            get => _rule;
            set
            {
                _rule = value;
                OnPropertyChanged("Rule");
            }
        }

        public string RuleExpression {
            get => Rule.RuleExpression;
            set
            {
                Rule.RuleExpression = value;
                OnPropertyChanged("RuleExpression");
            }
        }

        public IExpressionDataBag Data
        {
            get => _data;
            set
            {
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        public List<EditorCategorySourceModel> CustomCategories
        {
            get => _customCategories;
            set
            {
                _customCategories = value;
                OnPropertyChanged("CustomCategories");
            }
        }

        /// <summary>
        /// Both flags must be true; a valid name with an expression that fails to evaluate keeps
        /// Save disabled.
        /// </summary>
        public bool FormIsValid => _isNameValid && _isExpressionResultValid;
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public CustomValidationRuleEditorViewModel(ICustomValidationService customValidationService,
            ICustomCategoriesService customCategoriesService, IExpressionDataService expressionDataService,
            ICurrentDocumentService currentDocumentService, IDocumentEditorState documentEditorState)
        {
            _customValidationService = customValidationService;
            _expressionDataService = expressionDataService;
            _currentDocumentService = currentDocumentService;
            DocumentEditorState = documentEditorState;
            // CurrentDocument must be non-null when the model is built.
            _rulesCollection = _currentDocumentService.CurrentDocument.CustomValidationRules.Items.ToList();
            RuleTypes = new ObservableCollection<CustomValidationRuleType>(EnumHelper.AsList<CustomValidationRuleType>());
            SaveCommand = new DelegateCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            // Starts as ValidationRule; assigning a Rule later replaces it with the rule's own
            // type.
            SelectedRuleType = CustomValidationRuleType.ValidationRule;
            CustomCategories = new List<EditorCategorySourceModel>(customCategoriesService.GetDataObjectsCustomCategories());
        }

        public void ExecuteCancelCommand(object parameter)
        {
            RequestClose?.Invoke(this, new RequestCloseEventArgs { Value = false });
        }

        public bool CanExecuteSaveCommand(object parameter)
        {
            return FormIsValid;
        }

        public void ExecuteSaveCommand(object parameter)
        {
            Rule.Name = ExpressionName;
            Rule.Type = SelectedRuleType;
            Rule.IsActive = true;
            // Anchor ids that InvariantExpression no longer contains are removed. For example,
            // with ids a and b and an expression that mentions only a, b is dropped. The ids are
            // collected into a list first so AnchorIds is not changed while it is being
            // enumerated.
            var anchorIdToRemove = Rule.AnchorIds.Where((id) => !Rule.InvariantExpression.Contains(id)).ToList();
            foreach (var anchor in anchorIdToRemove)
            {
                Rule.AnchorIds.Remove(anchor);
            }
            RequestClose?.Invoke(this, new RequestCloseEventArgs { Value = true });
        }

        private ICustomValidationRuleViewModel _rule;
        private IExpressionDataBag _data;
        private List<EditorCategorySourceModel> _customCategories;

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            switch (e.PropertyName)
            {
                case "Rule":
                    if (Rule != null)
                    {
                        // Data must be assigned first because the conversion to anchor names reads
                        // it. Writing Rule.RuleExpression directly does not raise this model's
                        // RuleExpression change.
                        Data = _expressionDataService.GetExpressionData(Rule.AnchorIds, _currentDocumentService.CurrentDocument);
                        Rule.RuleExpression = _expressionDataService.ConvertToExpressionWithAnchorNames(Rule.InvariantExpression, Data);
                        // The dialog's bindings first read the name before any rule was set, so
                        // the rule's name is raised for them (an edited rule showed no name).
                        OnPropertyChanged(nameof(ExpressionName));
                        // Copying the type raises SelectedRuleType, which in turn raises
                        // RuleExpression so the loaded expression is checked against that type.
                        SelectedRuleType = Rule.Type;
                    }
                    break;
                case "RuleExpression":
                    // The two flags are kept opposite and record whether the expression or the
                    // name was edited last.
                    RuleNameChanged = false;
                    ExpressionChanged = true;
                    break;
                case "ExpressionName":
                    RuleNameChanged = true;
                    ExpressionChanged = false;
                    break;
                case "SelectedRuleType":
                    // A type change alters what counts as a valid result, so RuleExpression is
                    // raised again to make the view re-validate it.
                    OnPropertyChanged(() => RuleExpression);
                    break;
            }
        }

        #region IDataErrorInfo

        /// <summary>
        /// There is no object-level error; every message comes per property from the indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Called by binding validation for each bound property. Besides returning the message, it
        /// updates the validity flags, raises FormIsValid and asks the command manager to requery.
        /// That way Save's enabled state follows every lookup, including lookups for properties not
        /// handled here, which return an empty message.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                var message = string.Empty;

                switch (propertyName)
                {
                    case "ExpressionName":
                        if (!IsValid())
                        {
                            message = Resources.CustomValidationEditorViewModelUniqueNameMessage;
                        }
                        break;
                    case "RuleExpression":
                        // Each lookup rewrites InvariantExpression from the displayed, name-based
                        // text before evaluating it, so the rule always holds the anchor-id form
                        // of what is shown.
                        _rule.InvariantExpression = _expressionDataService.ConvertToExpressionWithAnchorIds(_rule.RuleExpression, _data);
                        var result = _customValidationService.GetCustomValidationRuleResult(_rule, _currentDocumentService.CurrentDocument);

                        switch(SelectedRuleType)
                        {
                        // A validation rule only needs the evaluation to succeed, whatever value
                        // it yields.
                        case CustomValidationRuleType.ValidationRule:
                            _isExpressionResultValid = result.IsSuccessful;
                            if (!_isExpressionResultValid)
                            {
                                message = Resources.CustomValidationEditorViewModelExpressionInvalidMessage;
                            }
                            break;
                        case CustomValidationRuleType.ContentSuppression:
                            // Content suppression requires the result text to parse as a boolean:
                            // "True" or "false" pass, while "1" or "yes" fail.
                            if (bool.TryParse(result.Result, out _))
                            {
                                _isExpressionResultValid = true;
                            }
                            else
                            {
                                _isExpressionResultValid = false;
                                message = Resources.CustomValidationEditorViewModelExpressionInvalidForContentSuppressionMessage;
                            }
                            break;
                        default:
                            // Any rule type other than the two handled above throws.
                            throw new ArgumentOutOfRangeException();
                        }
                        break;
                }

                OnPropertyChanged(() => FormIsValid);
                CommandManager.InvalidateRequerySuggested();
                return message;
            }
        }
        #endregion IDataErrorInfo

        private bool IsValid()
        {
            // A rule is treated as new when there is no EditId and its Id is not among the
            // captured rules. Its name must then be non-empty and unused by every captured rule.
            if (!EditId.HasValue && _rulesCollection.Where((ru) => ru.Id == Rule.Id).ToList().Count == 0)
            {
                _isNameValid = !_rulesCollection.Any((d) => d.Name == ExpressionName) &&
                               !string.IsNullOrEmpty(ExpressionName);
                return _isNameValid;
            }
            // When editing, rules whose Id differs from EditId are compared, so a rule may keep
            // its own name. For example, editing rule X named "A" stays valid unless another rule
            // is also named "A".
            _isNameValid = _rulesCollection.Where((ru) => ru.Id != EditId).ToList().Where((d) => d.Name == ExpressionName)
                               .ToList()
                               .Count == 0 && !string.IsNullOrEmpty(ExpressionName);
            return _isNameValid;
        }

        public IDocumentEditorState DocumentEditorState { get; }
    }
}
