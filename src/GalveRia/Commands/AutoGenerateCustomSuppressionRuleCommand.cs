/*
 * Builds a content-suppression custom validation rule from the monetary data objects in the
 * current selection, after confirmation in a dialog. FillSelectionInfo stores a suggested rule
 * name in _possibleRuleName, so it must run before ShowDialog, which passes that name to the
 * dialog. When the dialog is confirmed, GenerateRule creates the rule from the anchor ids of
 * SelectedMonetaryDataObjects and adds it to the current document. The rule's condition holds when
 * every selected anchor equals zero.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using Data;
using Data.Interfaces;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using Services.Interfaces;
using GalveRia.AutoGenerateSuppressionRuleDialog;
using Common.Extensions;
using Common.Interaction;
using GalveRia.CustomValidation;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using SuccincT.Options;

namespace GalveRia.Commands
{
    /// <summary>
    /// The 'Auto-generate suppresion rule' command.
    /// </summary>
    internal sealed class AutoGenerateCustomSuppressionRuleCommand : AutoGenerateCustomRuleCommandBase, IAutoGenerateCustomSuppressionRuleCommand
    {
        #region Fields

        /// <summary>
        /// Invoked on every ShowDialog call, so each dialog opening receives a newly created view
        /// model.
        /// </summary>
        private readonly Func<AutoGenerateSuppressionRuleDialogViewModel> _autoGenerateSuppressionRuleDialogViewModelFactory;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly Validation.Contracts.ExpressionCalculator.IExpressionDataService _expressionDataService;
        private readonly CustomValidationViewModel _customValidationViewModel;

        // Possible name built on input.
        private string _possibleRuleName;

        #endregion

        #region Constructors

        public AutoGenerateCustomSuppressionRuleCommand(
            Func<AutoGenerateSuppressionRuleDialogViewModel> autoGenerateSuppressionRuleDialogViewModelFactory,
            ICustomValidationRuleFactory customValidationRuleFactory,
            IInteractionDialogService interactionDialogService,
            Validation.Contracts.ExpressionCalculator.IExpressionDataService expressionDataService,
            CustomValidationViewModel customValidationViewModel,
            ILicensingService licenseService,
            IMessageService messageService,
            Services.Contracts.Validation.IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService currentDocumentEditorService,
            Prism.Logging.ILoggerFacade logger)
            : base(
            licenseService,
            messageService,
            validationService,
            currentDocumentService,
            currentDocumentEditorService,
            logger)
        {
            _autoGenerateSuppressionRuleDialogViewModelFactory = autoGenerateSuppressionRuleDialogViewModelFactory;
            _customValidationRuleFactory = customValidationRuleFactory;
            _interactionDialogService = interactionDialogService;
            _expressionDataService = expressionDataService;
            _customValidationViewModel = customValidationViewModel;
        }

        #endregion

        #region Overriden Methods

        // Message brief giving information on what criteria has been fulfilled or not.
        protected override string ErrorMessage => Resources.AutoGenerateSuppressionRuleCommandSelectionHasNoMonetaryDataObjectsMessage;

        /// <summary>
        /// Suggests a rule name only when all selections fall in one table row; otherwise the
        /// suggestion is an empty string.
        /// </summary>
        protected override void FillSelectionInfo()
        {
            base.FillSelectionInfo();
            var documentContent = CurrentDocumentEditorService.CurrentDocumentEditor.Document;
            var selections = documentContent.Selections;
            // Each selection start is mapped to its table row, or null outside a table; the match
            // needs a single distinct row that is not null. For example, two selections in the
            // same row whose first cell reads " Revenue " give "Revenue", while selections in two
            // rows give an empty string.
            _possibleRuleName = selections
                .Select(s => documentContent.Tables.GetTableCell(s.Start)?.Row)
                .Distinct()
                .TrySingle()
                .Match(out var tableRow) && tableRow != null
                ? documentContent.GetText(documentContent.Paragraphs.Get(tableRow.FirstCell.ContentRange).First().Range).Trim() : string.Empty;
        }

        /// <summary>
        /// A single selected monetary data object is enough to build a suppression rule.
        /// </summary>
        protected override bool DoesSelectionContainEnoughMonetaryDataObjects()
        {
            return SelectedMonetaryDataObjects.Count > 0;
        }

        /// <summary>
        /// The dialog opens with the suggested name filled in; the rule is generated only in the
        /// callback, and only if the user confirmed.
        /// </summary>
        protected override void ShowDialog()
        {
            Logger.Info("Show 'Auto-generate custom suppression rule' Dialog");
            _interactionDialogService
                .GetInteractionRequest<Prism.Interactivity.InteractionRequest.InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>>("AutoGenerateSuppressionRuleDialog")
                .Raise(new ConfirmationWithParams
                {
                    Title = Resources.AutoGenerateSuppressionRuleDialogCaption,
                    Content = _autoGenerateSuppressionRuleDialogViewModelFactory(),
                    InteractionParams = new AutoGenerateSuppressionRuleDialogInteractionParams
                    {
                        RuleName = _possibleRuleName
                    }
                },
                    confirmation =>
                    {
                        // The user pressed Cancel so do nothing.
                        if (!confirmation.Confirmed)
                        {
                            return;
                        }
                        // The content is the view model created for this dialog, so its Name holds
                        // whatever the user entered or kept.
                        var vm = (AutoGenerateSuppressionRuleDialogViewModel)confirmation.Content;
                        GenerateRule(vm.Name);
                        Logger.Info($"Suppression rule {vm.Name} auto-generated.");
                    });
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Generate the suppression rule.
        /// Assume that the selection has already been checked.
        /// </summary>
        private void GenerateRule(string ruleName)
        {
            // The anchor ids are reused three times: as the rule's anchors, to look up expression
            // data, and to build the expression.
            var anchorIds = SelectedMonetaryDataObjects
                .Select(ta => ta.Id)
                .ToList();

            var customValidationRuleViewModel = _customValidationRuleFactory.Create();

            customValidationRuleViewModel.Name = ruleName;
            customValidationRuleViewModel.AnchorIds.AddRange(anchorIds);
            customValidationRuleViewModel.IsActive = true;

            // Expression data for these anchors in the current document is needed to turn the
            // id-based expression into one shown with anchor names.
            var expressionDataBag = _expressionDataService
                .GetExpressionData(anchorIds, CurrentDocumentService.CurrentDocument);
            var invariantExpression = GenerateInvariantExpressionForAnchorIds(anchorIds);

            // RuleExpression holds the name-based form, while InvariantExpression below keeps the
            // raw ids.
            customValidationRuleViewModel.RuleExpression =
                _expressionDataService.ConvertToExpressionWithAnchorNames(invariantExpression,
                    expressionDataBag);
            customValidationRuleViewModel.InvariantExpression = invariantExpression;

            customValidationRuleViewModel.Type = CustomValidationRuleType.ContentSuppression;

            CurrentDocumentService.CurrentDocument.CustomValidationRules.Add(customValidationRuleViewModel);
            // Tracking starts only after every property is set and the rule is in the document, so
            // the setup assignments above are made before tracking begins.
            customValidationRuleViewModel.StartChangeTracking();

            // The document is flagged as changed and the shared validation view model is
            // re-initialized after the rule list has grown.
            CurrentDocumentService.CurrentDocument.MakeDirty();
            _customValidationViewModel.Initialize();
        }

        /// <summary>
        /// Builds a condition that is true only when every anchor is zero; for ids "a1" and "a2"
        /// the result is "IF(a1=0 And a2=0,True,False)".
        /// </summary>
        private static string GenerateInvariantExpressionForAnchorIds(IEnumerable<string> anchorIds)
        {
            return "IF(" +
                string.Join(" And ", anchorIds.Select(id => $"{id}=0")) +
                ",True,False)";
        }
        #endregion
    }
}
