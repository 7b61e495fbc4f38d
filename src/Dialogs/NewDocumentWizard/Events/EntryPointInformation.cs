/*
 * Immutable holder for four boolean choices about an entry point, set once by the constructor and
 * exposed as get-only properties, and published as the payload of
 * EntryPointInformationChangedEvent.
 */
namespace Dialogs.NewDocumentWizard.Events
{
    public sealed class EntryPointInformation
    {
        /// <summary>
        /// Arguments map to properties in the same order; because all four are bool, swapped
        /// arguments still compile.
        /// </summary>
        public EntryPointInformation(bool isStatementOfFinancialPositionCurrentNonCurrent,
            bool isProfitOrLossFunction, bool isOtherComprehensiveIncomeNetOfTax, bool isStatementOfCashFlowsDirect)
        {
            this.IsStatementOfFinancialPositionCurrentNonCurrent = isStatementOfFinancialPositionCurrentNonCurrent;
            this.IsProfitOrLossFunction = isProfitOrLossFunction;
            this.IsOtherComprehensiveIncomeNetOfTax = isOtherComprehensiveIncomeNetOfTax;
            this.IsStatementOfCashFlowsDirect = isStatementOfCashFlowsDirect;
        }

        public bool IsStatementOfFinancialPositionCurrentNonCurrent { get; }
        public bool IsProfitOrLossFunction { get; }
        public bool IsOtherComprehensiveIncomeNetOfTax { get; }
        public bool IsStatementOfCashFlowsDirect { get; }
    }
}
