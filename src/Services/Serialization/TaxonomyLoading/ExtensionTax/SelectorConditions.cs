/*
 * Holds string names of selector conditions. Each constant's value equals its own identifier, so
 * the name used in code and the string compared at run time agree.
 */
namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
    internal static class SelectorConditions
    {
        public const string IsStatementOfFinancialPositionCurrentNonCurrent = "IsStatementOfFinancialPositionCurrentNonCurrent";
        public const string IsProfitOrLossFunction = "IsProfitOrLossFunction";
        public const string IsOtherComprehensiveIncomeNetOfTax = "IsOtherComprehensiveIncomeNetOfTax";
        public const string IsStatementOfCashFlowsDirect = "IsStatementOfCashFlowsDirect";
    }
}
