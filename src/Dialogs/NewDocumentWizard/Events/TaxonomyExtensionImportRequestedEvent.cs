/*
 * Prism pub/sub event whose payload bundles five boolean statement choices with an extension URI
 * for subscribers that import a taxonomy extension. The payload class is immutable, because its
 * constructor fixes every value and the properties are get-only.
 */
using Prism.Events;
namespace Dialogs.NewDocumentWizard.Events
{
    public sealed class TaxonomyExtensionImportRequestedEventArgs
    {
        /// <summary>
        /// Parameter order matches property order, and five adjacent bools mean a transposed
        /// argument still compiles.
        /// </summary>
        public TaxonomyExtensionImportRequestedEventArgs(
            bool isStatementOfFinancialPositionCurrentNonCurrent, 
            bool isProfitOrLossFunction, 
            bool isOtherComprehensiveIncomeNetOfTax, 
            bool isStatementOfCashFlowsDirect, 
            bool isStatementOfProfitAndLossDisclosedSeparately,
            string extensionUri)
        {
            this.IsStatementOfFinancialPositionCurrentNonCurrent = isStatementOfFinancialPositionCurrentNonCurrent;
            this.IsProfitOrLossFunction = isProfitOrLossFunction;
            this.IsOtherComprehensiveIncomeNetOfTax = isOtherComprehensiveIncomeNetOfTax;
            this.IsStatementOfCashFlowsDirect = isStatementOfCashFlowsDirect;
            // This fifth flag is the one choice carried here that EntryPointInformation lacks.
            this.IsStatementOfProfitAndLossDisclosedSeparately = isStatementOfProfitAndLossDisclosedSeparately;
            // The URI is stored unchecked, so a null or empty value reaches subscribers unchanged.
            this.TaxonomyExtensionUri = extensionUri;
        }
        public bool IsStatementOfFinancialPositionCurrentNonCurrent { get; }
        public bool IsProfitOrLossFunction { get; }
        public bool IsOtherComprehensiveIncomeNetOfTax { get; }
        public bool IsStatementOfCashFlowsDirect { get; }
        public bool IsStatementOfProfitAndLossDisclosedSeparately { get; }
        public string TaxonomyExtensionUri { get; }
    }
    public class TaxonomyExtensionImportRequestedEvent : PubSubEvent<TaxonomyExtensionImportRequestedEventArgs>
    {
    }
}
