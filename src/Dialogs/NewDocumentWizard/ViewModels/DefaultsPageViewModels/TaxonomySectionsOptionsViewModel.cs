/*
 * Decides which primary-statement options the wizard shows for the selected taxonomy group, and
 * keeps the option values in step with wizard events. Subscribed handlers on the event aggregator
 * set the template-applied flag, store the group and reset the options, or copy option values from
 * an extension import request. A change to any of four options is republished as entry point
 * information when the group has primary statements. Wizard confirmation, accepted or not, removes
 * all four subscriptions. The visibility getters read the group without a null check, so unless a
 * template is applied they need a taxonomy change to have arrived first.
 */
namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Data;

    using EnsureThat;

    using Events;

    using Prism.Events;

    using Properties;

    /// <summary>
    /// Represents the view model for the taxonomy sections options.
    /// </summary>
    public sealed class TaxonomySectionsOptionsViewModel : TaxonomySectionsOptionsViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set only by the template handler; while true every visibility getter here returns false.
        /// </summary>
        private Boolean _isTemplateApplied;
        /// <summary>
        /// Last group received from SelectedTaxonomyChangedEvent; null until the first such event.
        /// </summary>
        private TaxonomySelectorItem _taxonomyGroup;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxonomySectionsOptionsViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public TaxonomySectionsOptionsViewModel(IEventAggregator eventAggregator)
        {
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _eventAggregator = eventAggregator;

            AttachHandlers();
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TaxonomySectionsOptionsViewModelBase.IsStatementOfFinancialPositionCurrentNonCurrent"/> option is visible.
        /// </summary>
        public override Boolean IsStatementOfFinancialPositionCurrentNonCurrentOptionVisible
        {
            get
            {
                // An applied template takes priority: the option is hidden whatever the taxonomy
                // is.
                if (!_isTemplateApplied)
                {
                    // For a non-ESEF group the option shows only if every child has a value; one
                    // child with null hides it, and a group with no children shows it because All
                    // is true on empty input.
                    if (!_taxonomyGroup.IsEsefBasedTaxonomy)
                    {
                        return _taxonomyGroup.Children.All(ti => ti.IsStatementOfFinancialPositionCurrentNonCurrent.HasValue);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TaxonomySectionsOptionsViewModelBase.IsStatementOfProfitAndLossDisclosedSeparately"/> option is visible.
        /// </summary>
        public override Boolean IsStatementOfProfitAndLossDisclosedSeparatelyOptionVisible
        {
            get
            {
                // Unlike the other four options, this one is never shown for non-ESEF groups.
                return !_isTemplateApplied && _taxonomyGroup.IsEsefBasedTaxonomy;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TaxonomySectionsOptionsViewModelBase.IsProfitOrLossFunction"/> option is visible.
        /// </summary>
        public override Boolean IsProfitOrLossFunctionOptionVisible
        {
            get
            {
                if (!_isTemplateApplied)
                {
                    if (!_taxonomyGroup.IsEsefBasedTaxonomy)
                    {
                        return _taxonomyGroup.Children.All(ti => ti.IsProfitOrLossFunction.HasValue);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TaxonomySectionsOptionsViewModelBase.IsOtherComprehensiveIncomeNetOfTax"/> option is visible.
        /// </summary>
        public override Boolean IsOtherComprehensiveIncomeNetOfTaxOptionVisible
        {
            get
            {
                if (!_isTemplateApplied)
                {
                    if (!_taxonomyGroup.IsEsefBasedTaxonomy)
                    {
                        return _taxonomyGroup.Children.All(ti => ti.IsOtherComprehensiveIncomeNetOfTax.HasValue);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TaxonomySectionsOptionsViewModelBase.IsStatementOfCashFlowsDirect"/> option is visible.
        /// </summary>
        public override Boolean IsStatementOfCashFlowsDirectOptionVisible
        {
            get
            {
                if (!_isTemplateApplied)
                {
                    if (!_taxonomyGroup.IsEsefBasedTaxonomy)
                    {
                        return _taxonomyGroup.Children.All(ti => ti.IsStatementOfCashFlowsDirect.HasValue);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Only these four options trigger publishing;
            // IsStatementOfProfitAndLossDisclosedSeparately and every other property go straight
            // to the base notification.
            switch (e.PropertyName)
            {
                case nameof(IsStatementOfFinancialPositionCurrentNonCurrent):
                case nameof(IsProfitOrLossFunction):
                case nameof(IsOtherComprehensiveIncomeNetOfTax):
                case nameof(IsStatementOfCashFlowsDirect):
                    // A null group or one without primary statements gives false, so nothing is
                    // published.
                    if (_taxonomyGroup?.HasPrimaryStatements() ?? false)
                    {
                        _eventAggregator.GetEvent<EntryPointInformationChangedEvent>().Publish(
                            new EntryPointInformation(
                                IsStatementOfFinancialPositionCurrentNonCurrent,
                                IsProfitOrLossFunction,
                                IsOtherComprehensiveIncomeNetOfTax,
                                IsStatementOfCashFlowsDirect));
                    }

                    break;
            }

            // Runs for every property, after any publish, so normal change notification is kept.
            base.OnPropertyChanged(e);
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Subscribe(OnSelectedTaxonomyChangedEventPublished);
            _eventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>().Subscribe(OnTaxonomyExtensionImportRequested);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        private void OnTemplateChangedEventPublished(IRatDocument template)
        {
            // The flag is cleared and announced before the early return, so a null template or one
            // without an entry point removes a previously applied state.
            _isTemplateApplied = false;

            OnPropertyChanged(nameof(AreTaxonomyOptionsVisible));

            if (template == null || !template.AuthorSettings.EntryPointId.HasValue)
            {
                return;
            }

            // Only a template with an entry point id reaches here and hides the options.
            _isTemplateApplied = true;

            OnPropertyChanged(nameof(AreTaxonomyOptionsVisible));
        }

        private void OnSelectedTaxonomyChangedEventPublished(TaxonomySelectorItem taxonomyGroup)
        {
            // The group is stored before the reset, so the publish check in OnPropertyChanged, if
            // these assignments reach it, sees the new group.
            _taxonomyGroup = taxonomyGroup;
            // Dereferences taxonomyGroup directly, so a null payload would throw here.
            Header = taxonomyGroup.IsEsefBasedTaxonomy ? Resources.NewDocumentWizardViewTaxonomySectionsGroupBoxHeader : Resources.NewDocumentWizardViewTaxonomyEntryPointGroupBoxHeader;
            IsTaxonomyExtensionImportRequested = false;

            // Every option returns to true on each taxonomy change, discarding earlier choices or
            // imported values.
            ResetSectionOptions();

            // Visibility depends on the new group, so the view is told to re-read it.
            OnPropertyChanged(nameof(AreTaxonomyOptionsVisible));
        }

        private void ResetSectionOptions()
        {
            IsStatementOfFinancialPositionCurrentNonCurrent = true;
            IsProfitOrLossFunction = true;
            IsOtherComprehensiveIncomeNetOfTax = true;
            IsStatementOfCashFlowsDirect = true;
            IsStatementOfProfitAndLossDisclosedSeparately = true;
        }

        private void OnIsWizardConfirmedEventPublished(Boolean isConfirmed)
        {
            // All subscriptions are removed whether or not the wizard was confirmed; this view
            // model reacts to no further wizard events.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Unsubscribe(OnSelectedTaxonomyChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
            _eventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>().Unsubscribe(OnTaxonomyExtensionImportRequested);
        }

        private void OnTaxonomyExtensionImportRequested(TaxonomyExtensionImportRequestedEventArgs args)
        {
            // The imported values overwrite all five options, including the one not republished as
            // entry point information.
            IsTaxonomyExtensionImportRequested = true;
            IsStatementOfFinancialPositionCurrentNonCurrent = args.IsStatementOfFinancialPositionCurrentNonCurrent;
            IsProfitOrLossFunction = args.IsProfitOrLossFunction;
            IsOtherComprehensiveIncomeNetOfTax = args.IsOtherComprehensiveIncomeNetOfTax;
            IsStatementOfCashFlowsDirect = args.IsStatementOfCashFlowsDirect;
            IsStatementOfProfitAndLossDisclosedSeparately = args.IsStatementOfProfitAndLossDisclosedSeparately;
        }
    }
}
