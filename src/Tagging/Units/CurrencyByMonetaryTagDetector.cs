/*
 * Picks the currency unit for a monetary tag from its dimension members, falling back to the
 * reporting settings' current currency. Only when a member is one of the listed
 * non-default-currency indicators does the code read the first member on a currency-holding
 * dimension. The part of that member after the last colon is then matched, ignoring case, against
 * the numerator values of the configured currencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Data;
using EnsureThat;

using Services.Contracts;

using Tagging.Contracts;

namespace Tagging.Units
{
    internal sealed class CurrencyByMonetaryTagDetector : ICurrencyByMonetaryTagDetector
    {
        private const char NamespaceAndNameSeparator = ':';
        private readonly IReportingSettingsService _reportingSettingsService;

        public CurrencyByMonetaryTagDetector(IReportingSettingsService reportingSettingsService)
        {
            Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();

            _reportingSettingsService = reportingSettingsService;
        }

        /// <summary>
        /// Falls back to CurrentCurrency in three cases: no indicator member, no currency-holding
        /// member, or no configured currency matching the symbol.
        /// </summary>
        public XbrlUnit GetCurrency(IEnumerable<BaseDomainMemberReference> domainMembers)
        {
            // Members of other reference types are ignored, since only explicit members are
            // checked for a dimension and member name.
            List<ExplicitDomainMemberReference> explicitDomainMembers = domainMembers.OfType<ExplicitDomainMemberReference>().ToList();

            if (ShouldUseNonDefaultCurrency(explicitDomainMembers))
            {
                ExplicitDomainMemberReference currencyDimension = GetCurrencyHoldingDimensionMember(explicitDomainMembers);

                if (currencyDimension != null)
                {
                    return FindCurrency(GetCurrencySymbol(currencyDimension));
                }
            }

            return _reportingSettingsService.CurrentCurrency;
        }

        private static bool ShouldUseNonDefaultCurrency(IEnumerable<ExplicitDomainMemberReference> domainMembers) =>
            domainMembers.Any(IsNonDefaultCurrencyUsageIndicator);

        private static bool IsNonDefaultCurrencyUsageIndicator(ExplicitDomainMemberReference domainMember) =>
            Tagging.Contracts.Constants.NonDefaultCurrencyUsageIndicators.Contains(domainMember);

        private static ExplicitDomainMemberReference GetCurrencyHoldingDimensionMember(IEnumerable<ExplicitDomainMemberReference> domainMembers) =>
            domainMembers.FirstOrDefault(IsCurrencyHoldingDimension);

        private static bool IsCurrencyHoldingDimension(ExplicitDomainMemberReference domainMember) =>
            Tagging.Contracts.Constants.CurrencyHoldingDimensionNames.Contains(domainMember.Dimension);

        /// <summary>
        /// Example: a member "ns:EUR" yields "EUR"; a member without a colon is used whole.
        /// </summary>
        private static string GetCurrencySymbol(ExplicitDomainMemberReference currencyDimension) =>
            currencyDimension.Member.Split(NamespaceAndNameSeparator).Last();

        private XbrlUnit FindCurrency(string currencySymbol) =>
            _reportingSettingsService.Currencies
                                     .FirstOrDefault(c => IsMatchingCurrency(c, currencySymbol)) ?? _reportingSettingsService.CurrentCurrency;

        private static bool IsMatchingCurrency(XbrlUnit currency, string currencySymbol) =>
            currency.Numerator.Value.Equals(currencySymbol, StringComparison.InvariantCultureIgnoreCase);
    }
}
