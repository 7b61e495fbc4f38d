/*
 * Carries the choices gathered for a new report into the document-creation calls. It holds the
 * name and report type, the template, XBRL output and entry point, entity details, periods and
 * their mode, optional taxonomy identifiers, scales, currency, and flags for how the financial
 * statements are laid out.
 */
using System;
using System.Collections.Generic;
using SuccincT.Options;
using Data;
using Data.Enums;

namespace DocumentCreationInfrastructure.Contracts.Models
{
    public class DocumentInformation
    {
        public string ReportName { get; set; }
        public ReportType ReportType { get; set; }
        public string SelectedTemplateName { get; set; }
        public IRatDocument Template { get; set; }
        public IRatDocument Document { get; set; }
        public bool IsXbrlOutputRequired { get; set; }
        public TaxonomySelectorItem SelectedEntryPoint { get; set; }
        public string EntityName { get; set; }
        public string EntityIdentifier { get; set; }
        public EntityScheme Scheme { get; set; }
        public Country Country { get; set; }
        public DateTime ReportDate { get; set; }
        public PeriodsMode PeriodsMode { get; set; }
        public Frequency Frequency { get; set; }
        public int ComparativePeriodsCount { get; set; }
        /// <summary>
        /// The list is exposed as read-only, so a caller replaces the whole list rather than
        /// editing it through this property.
        /// </summary>
        public IReadOnlyList<Period> Periods { get; set; }
        /// <summary>
        /// These four optional values start as None rather than null, so a caller that never sets
        /// them still reads an empty Option.
        /// </summary>
        public Option<string> JurisdictionId { get; set; } = Option<string>.None();
        public Option<string> AuthorityId { get; set; } = Option<string>.None();
        public Option<string> TaxonomyExtensionUri { get; set; } = Option<string>.None();
        public Option<string> ImportTaxonomyExtensionDocumentPath { get; set; } = Option<string>.None();
        public IScale DestinationScale { get; set; }
        public IScale SourceScale { get; set; }
        public string CurrencyUnit { get; set; }
        public bool ShouldAutomateTemplateTotalsAndSubtotals { get; set; }
        public bool IsStatementOfFinancialPositionCurrentNonCurrent { get; set; }
        public bool IsStatementOfProfitAndLossDisclosedSeparately { get; set; }
        public bool IsProfitOrLossFunction { get; set; }
        public bool IsOtherComprehensiveIncomeNetOfTax { get; set; }
        public bool IsStatementOfCashFlowsDirect { get; set; }
    }
}
