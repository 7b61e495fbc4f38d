/*
 * Author-level settings a document can hold, with change notification. Optional text settings are
 * SuccincT Option<string>, so an unset value can be held as None. The default font uses the WPF
 * FontFamily type and the default scales use IScale. Initialize receives another IAuthorSettings
 * instance, and the remaining methods return extension values that the implementation derives.
 */
namespace Data
{
    using System.ComponentModel;
    using System.Windows.Media;
    using SuccincT.Options;

    public interface IAuthorSettings : INotifyPropertyChanged
    {
        Option<string> DateCustomFormat { get; set; }

        string DefaultCurrencyUnit { get; set; }

        FontFamily DefaultFont { get; set; }

        double DefaultFontSize { get; set; }

        string DefaultFormatCulture { get; set; }

        Option<string> DefaultJurisdiction { get; set; }

        Option<string> DefaultAuthority { get; set; }

        Option<string> TaxonomyId { get; set; }

        Option<string> EntryPointId { get; set; }

        Option<string> TaxonomyExtensionUri { get; set; }

        bool ShouldAutomateTemplateTotalsAndSubtotals { get; set; }

        IScale DefaultDestinationScale { get; set; }

        IScale DefaultSourceDataScale { get; set; }

        string DefaultTemplateFolder { get; set; }

        bool IsXbrlOutputRequired { get; set; }

        bool IsStatementOfFinancialPositionCurrentNonCurrent { get; set; }

        bool IsStatementOfProfitAndLossDisclosedSeparately { get; set; }

        bool IsProfitOrLossFunction { get; set; }

        bool IsOtherComprehensiveIncomeNetOfTax { get; set; }

        bool IsStatementOfCashFlowsDirect { get; set; }

        void Initialize(IAuthorSettings authorSettings);

        /// <summary>
        /// Returns a plain string, unlike the Option-typed TaxonomyExtensionUri property above.
        /// </summary>
        string TryGetTaxonomyExtensionUri();

        /// <summary>
        /// Try pattern: result is meaningful only when the method returns true, and the file name
        /// base and year are its inputs.
        /// </summary>
        bool TryGetTaxonomyExtensionSchemaRef(string extensionPackageFileNameBase, string year, out string result);

        string GetExtensionPrefixOrDefault();

        string GetExtensionNamespaceOrDefault();

        string GetRawExtensionNamespaceOrDefault();
    }
}
