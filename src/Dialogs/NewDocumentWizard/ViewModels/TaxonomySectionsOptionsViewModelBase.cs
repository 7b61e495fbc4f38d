/*
 * Base for the taxonomy-section choices on the wizard. It has five statement-presentation options,
 * which default to true. Five matching visibility flags are also true by default, and subclasses
 * override them to hide the options that do not apply. AreTaxonomyOptionsVisible combines the
 * visibility flags so the whole group can be hidden. The same five settings are carried by
 * TaxonomyExtensionImportRequestedEventArgs in ImportTaxonomyExtensionViewModelBase. The header
 * text starts from a resource string and can be replaced.
 */
using Common.ViewModelInfrastructure;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public abstract class TaxonomySectionsOptionsViewModelBase : ViewModel
    {
        private string _header = Properties.Resources.NewDocumentWizardViewTaxonomySectionsGroupBoxHeader;

        public string Header
        {
            get => _header;
            set => SetValue(ref _header, value);
        }

        /// <summary>
        /// True if at least one option is visible. It raises no change notification of its own,
        /// because the flags it reads are fixed overrides.
        /// </summary>
        public bool AreTaxonomyOptionsVisible =>
            IsStatementOfFinancialPositionCurrentNonCurrentOptionVisible ||
            IsStatementOfProfitAndLossDisclosedSeparatelyOptionVisible || IsProfitOrLossFunctionOptionVisible ||
            IsOtherComprehensiveIncomeNetOfTaxOptionVisible || IsStatementOfCashFlowsDirectOptionVisible;

        /// <summary>
        /// Subclasses return false here to hide an option. Hiding an option does not change its
        /// value, which stays true unless it is set.
        /// </summary>
        public virtual bool IsStatementOfFinancialPositionCurrentNonCurrentOptionVisible => true;

        public virtual bool IsStatementOfProfitAndLossDisclosedSeparatelyOptionVisible => true;

        public virtual bool IsProfitOrLossFunctionOptionVisible => true;

        public virtual bool IsOtherComprehensiveIncomeNetOfTaxOptionVisible => true;

        public virtual bool IsStatementOfCashFlowsDirectOptionVisible => true;

        /// <summary>
        /// Each option starts as true, so a page that hides an option still reports it as true.
        /// </summary>
        private bool _isStatementOfFinancialPositionCurrentNonCurrent = true;

        public bool IsStatementOfFinancialPositionCurrentNonCurrent
        {
            get => _isStatementOfFinancialPositionCurrentNonCurrent;
            set => SetValue(ref _isStatementOfFinancialPositionCurrentNonCurrent, value);
        }

        private bool _isStatementOfProfitAndLossDisclosedSeparately = true;

        public bool IsStatementOfProfitAndLossDisclosedSeparately
        {
            get => _isStatementOfProfitAndLossDisclosedSeparately;
            set => SetValue(ref _isStatementOfProfitAndLossDisclosedSeparately, value);
        }

        private bool _isProfitOrLossFunction = true;

        public bool IsProfitOrLossFunction
        {
            get => _isProfitOrLossFunction;
            set => SetValue(ref _isProfitOrLossFunction, value);
        }

        private bool _isOtherComprehensiveIncomeNetOfTax = true;

        public bool IsOtherComprehensiveIncomeNetOfTax
        {
            get => _isOtherComprehensiveIncomeNetOfTax;
            set => SetValue(ref _isOtherComprehensiveIncomeNetOfTax, value);
        }

        private bool _isStatementOfCashFlowsDirect = true;

        public bool IsStatementOfCashFlowsDirect
        {
            get => _isStatementOfCashFlowsDirect;
            set => SetValue(ref _isStatementOfCashFlowsDirect, value);
        }

        /// <summary>
        /// A plain flag with no logic attached here.
        /// </summary>
        private bool _isTaxonomyExtensionImportRequested;

        public bool IsTaxonomyExtensionImportRequested
        {
            get => _isTaxonomyExtensionImportRequested;
            set => SetValue(ref _isTaxonomyExtensionImportRequested, value);
        }
    }
}
