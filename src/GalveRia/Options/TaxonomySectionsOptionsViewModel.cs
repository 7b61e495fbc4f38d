/*
 * Drives the taxonomy-section options stored in a document's author settings. Initialize records
 * the taxonomy and the template state, then copies the stored settings into the bound option
 * properties. HandleTemplateUpdate re-evaluates which options are visible when the template choice
 * changes. ApplyChanges writes back only the options that are currently visible and then rebuilds
 * the extension taxonomy. Four options are visible only for an ESEF-based taxonomy on a document
 * without a template, and the disclosed-separately option is never visible. Initialize must run
 * before the other methods because they read the two fields it sets.
 */
using Data;
using Dialogs.NewDocumentWizard.ViewModels;

namespace GalveRia.Options
{
    internal sealed class TaxonomySectionsOptionsViewModel : TaxonomySectionsOptionsViewModelBase
    {
        /// <summary>
        /// Null until Initialize runs; until then the visibility getters fall back to false through
        /// the null-conditional check.
        /// </summary>
        private ApplicationTaxonomy _taxonomy;
        private bool _isDocumentBasedOnTemplate;

        /// <summary>
        /// True only for an ESEF-based taxonomy on a document not based on a template; the
        /// profit-or-loss-function, net-of-tax and cash-flows-direct options repeat the same rule.
        /// </summary>
        public override bool IsStatementOfFinancialPositionCurrentNonCurrentOptionVisible =>
            (_taxonomy?.IsEsefBasedTaxonomy ?? false) && !_isDocumentBasedOnTemplate;

        /// <summary>
        /// Constant false, so ApplyChanges never writes the disclosed-separately setting even
        /// though Initialize loads it.
        /// </summary>
        public override bool IsStatementOfProfitAndLossDisclosedSeparatelyOptionVisible => false;

        public override bool IsProfitOrLossFunctionOptionVisible =>
            (_taxonomy?.IsEsefBasedTaxonomy ?? false) && !_isDocumentBasedOnTemplate;

        public override bool IsOtherComprehensiveIncomeNetOfTaxOptionVisible =>
            (_taxonomy?.IsEsefBasedTaxonomy ?? false) && !_isDocumentBasedOnTemplate;

        public override bool IsStatementOfCashFlowsDirectOptionVisible =>
            (_taxonomy?.IsEsefBasedTaxonomy ?? false) && !_isDocumentBasedOnTemplate;

        public void Initialize(IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            _taxonomy = taxonomy;
            _isDocumentBasedOnTemplate = document.IsBasedOnTemplate;

            // Dereferences taxonomy and document without guards, so both must be non-null.
            // Settings are copied in only when the options can be shown; otherwise the properties
            // keep their current values.
            if (_taxonomy.IsEsefBasedTaxonomy && !document.IsBasedOnTemplate)
            {
                var settings = document.AuthorSettings;
                IsStatementOfFinancialPositionCurrentNonCurrent = settings.IsStatementOfFinancialPositionCurrentNonCurrent;
                IsStatementOfProfitAndLossDisclosedSeparately = settings.IsStatementOfProfitAndLossDisclosedSeparately;
                IsProfitOrLossFunction = settings.IsProfitOrLossFunction;
                IsOtherComprehensiveIncomeNetOfTax = settings.IsOtherComprehensiveIncomeNetOfTax;
                IsStatementOfCashFlowsDirect = settings.IsStatementOfCashFlowsDirect;
            }

            UpdateOptionsVisibility();
        }

        public void HandleTemplateUpdate(TemplateOptionItem templateOptionItem)
        {
            // A null item and the NoTemplateLink item both count as no template. For example,
            // choosing a real template sets the flag to true, every visibility getter turns false,
            // and ApplyChanges then leaves those settings untouched.
            _isDocumentBasedOnTemplate = templateOptionItem is not null && !Equals(templateOptionItem, TemplateOptionItem.NoTemplateLink);

            UpdateOptionsVisibility();
        }

        public void ApplyChanges(IRatDocument document)
        {
            if (document is null)
            {
                return;
            }

            var authorSettings = document.AuthorSettings;

            // Hidden options are not written back, so values left in the properties while a
            // template was chosen do not overwrite the stored settings.
            if (IsStatementOfFinancialPositionCurrentNonCurrentOptionVisible)
            {
                authorSettings.IsStatementOfFinancialPositionCurrentNonCurrent = IsStatementOfFinancialPositionCurrentNonCurrent;
            }

            if (IsStatementOfProfitAndLossDisclosedSeparatelyOptionVisible)
            {
                authorSettings.IsStatementOfProfitAndLossDisclosedSeparately = IsStatementOfProfitAndLossDisclosedSeparately;
            }

            if (IsProfitOrLossFunctionOptionVisible)
            {
                authorSettings.IsProfitOrLossFunction = IsProfitOrLossFunction;
            }

            if (IsOtherComprehensiveIncomeNetOfTaxOptionVisible)
            {
                authorSettings.IsOtherComprehensiveIncomeNetOfTax =
                    IsOtherComprehensiveIncomeNetOfTax;
            }

            if (IsStatementOfCashFlowsDirectOptionVisible)
            {
                authorSettings.IsStatementOfCashFlowsDirect = IsStatementOfCashFlowsDirect;
            }

            // AreTaxonomyOptionsVisible comes from the base class; when it is false the settings
            // above are still saved but the extension taxonomy is not rebuilt.
            if (!AreTaxonomyOptionsVisible)
            {
                return;
            }

            _taxonomy.ExtensionTaxonomy.Rebuild(authorSettings);
        }

        /// <summary>
        /// The visibility properties are computed getters with no setters to raise notifications,
        /// so every one of them is announced here after the fields change.
        /// </summary>
        private void UpdateOptionsVisibility()
        {
            OnPropertyChanged(nameof(IsStatementOfFinancialPositionCurrentNonCurrentOptionVisible));
            OnPropertyChanged(nameof(IsStatementOfProfitAndLossDisclosedSeparatelyOptionVisible));
            OnPropertyChanged(nameof(IsProfitOrLossFunctionOptionVisible));
            OnPropertyChanged(nameof(IsOtherComprehensiveIncomeNetOfTaxOptionVisible));
            OnPropertyChanged(nameof(IsStatementOfCashFlowsDirectOptionVisible));
            OnPropertyChanged(nameof(AreTaxonomyOptionsVisible));
        }
    }
}
