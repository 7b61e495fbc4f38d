/*
 * Backs a dialog that chooses how content is suppressed. The list starts with an "all values are
 * zero" entry built from the factory, followed by the current document's content-suppression
 * rules. The constructor copies the incoming rule id and condition type, builds the list, and
 * preselects an entry from them. Confirming maps the choice back: the zero entry gives no id with
 * AllValuesAreZero, and any other entry gives its Id with SeparateRule. Callers read both
 * properties after confirm.
 */
namespace GalveRia.ContentSuppression
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Common;
    using Common.Extensions;
    using Common.Interaction;

    using Data.Interfaces;

    using EnsureThat;

    using MoreLinq;

    using Services.Contracts.CurrentDocument;

    using SuccincT.Options;

    internal sealed class SelectSuppressionRuleViewModel : ConfirmationDialogViewModelBase
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;

        private ICustomValidationRuleViewModel _selectedRule;

        public ObservableCollection<ICustomValidationRuleViewModel> Rules { get; } =
            new ObservableCollection<ICustomValidationRuleViewModel>();

        public SelectSuppressionRuleViewModel(
            ICurrentDocumentService currentDocumentService,
            ICustomValidationRuleFactory customValidationRuleFactory,
            SelectSuppressionRuleDialogParams selectSuppressionRuleDialogParams)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            Ensure.That(selectSuppressionRuleDialogParams, nameof(selectSuppressionRuleDialogParams)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _customValidationRuleFactory = customValidationRuleFactory;
            SelectedRuleId = selectSuppressionRuleDialogParams.SelectedRuleId;
            SuppressionConditionType = selectSuppressionRuleDialogParams.SuppressionConditionType;
            Initialize();
        }

        public Option<Guid> SelectedRuleId { get; private set; }

        public Common.Enums.SuppressionConditionType SuppressionConditionType { get; private set; }

        public ICustomValidationRuleViewModel SelectedRule
        {
            get => _selectedRule;
            set => SetValue(ref _selectedRule, value, nameof(SelectedRule));
        }

        protected override void DoConfirm()
        {
            // The zero entry is recognised by its Name matching the resource text, not by
            // reference or Id.
            if (SelectedRule.Name == Properties.Resources.SelectSuppressionRuleViewModelSuppressIfAllValuesAreZeroRule)
            {
                SelectedRuleId = Option<Guid>.None();
                SuppressionConditionType = Common.Enums.SuppressionConditionType.AllValuesAreZero;
            }
            else
            {
                SelectedRuleId = Option<Guid>.Some(SelectedRule.Id);
                SuppressionConditionType = Common.Enums.SuppressionConditionType.SeparateRule;
            }

            base.DoConfirm();
        }

        /// <summary>
        /// Confirm stays disabled until an entry is selected, so DoConfirm can dereference
        /// SelectedRule.
        /// </summary>
        protected override bool CanConfirm() => SelectedRule != null;

        /// <summary>
        /// Rules is not cleared first, so each call appends another full set and reselects from it.
        /// </summary>
        public void Initialize()
        {
            // Yield wraps the single zero entry, so Concat places it ahead of the document's
            // rules.
            Rules.AddRange(CreateSuppressIfAllValuesAreZeroRule().Yield().Concat(GetContentSuppressionRules()));

            TrySetSelectedRule();
        }

        private ICustomValidationRuleViewModel CreateSuppressIfAllValuesAreZeroRule()
        {
            // The factory supplies a fresh rule view model. Only its Name is set, and that Name is
            // what marks it as the zero entry.
            var suppressIfAllValuesAreZeroRule = _customValidationRuleFactory.Create();
            suppressIfAllValuesAreZeroRule.Name = Properties.Resources.SelectSuppressionRuleViewModelSuppressIfAllValuesAreZeroRule;

            return suppressIfAllValuesAreZeroRule;
        }

        private IEnumerable<ICustomValidationRuleViewModel> GetContentSuppressionRules()
        {
            return _currentDocumentService.CurrentDocument.CustomValidationRules.GetContentSuppressionRules();
        }

        private void TrySetSelectedRule()
        {
            // For SeparateRule, a missing id selects the first entry; an id that matches no rule
            // leaves nothing selected and Confirm disabled. Any other condition type needs the
            // zero entry, which First guarantees exists.
            SelectedRule = 
                SuppressionConditionType == Common.Enums.SuppressionConditionType.SeparateRule
                    ? SelectedRuleId.MatchResult(ri => Rules.FirstOrDefault(r => r.Id == ri), Rules.FirstOrDefault())
                    : Rules.First(r => r.Name == Properties.Resources.SelectSuppressionRuleViewModelSuppressIfAllValuesAreZeroRule);
        }
    }
}
