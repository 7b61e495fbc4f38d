/*
 * Handles monetary values that may begin with a three-letter currency prefix, and decides whether
 * a tag's currency may be changed. TryExtractCurrency takes the first three characters,
 * upper-cases them and asks the reporting settings for a matching currency. On a match it hands
 * the anchor and currency id to the unit update service and strips the prefix from the caller's
 * value. CanTagCurrencyBeChanged checks the tag's scenario and segment members against indicator
 * constants, and checks the current table's Z members against currency-holding dimension names.
 */
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Services.Contracts;
using Tagging.Contracts;
using Tagging.Contracts.Units;


namespace Tagging.Units
{
    internal sealed class MultiCurrencyService : IMultiCurrencyService
    {
        private readonly IReportingSettingsService _reportingSettingsService;
        private readonly ITagUnitUpdateService _tagUnitUpdateService;

        public MultiCurrencyService(IReportingSettingsService reportingSettingsService, ITagUnitUpdateService tagUnitUpdateService)
        {
            Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();
            Ensure.That(tagUnitUpdateService, nameof(tagUnitUpdateService)).IsNotNull();

            _reportingSettingsService = reportingSettingsService;
            _tagUnitUpdateService = tagUnitUpdateService;
        }

        /// <summary>
        /// True only when some scenario or segment member is a non-default currency indicator and
        /// no current Z member lies in a currency-holding dimension; an empty Z collection
        /// satisfies the second part.
        /// </summary>
        public bool CanTagCurrencyBeChanged(IXbrlTag tag, IReadOnlyCollection<BaseDomainMemberReference> currentTableZDimensionMembers)
        {
            Ensure.That(tag, nameof(tag)).IsNotNull();

            var tagDomainMembers = GetTagDomainMembers(tag);
            return tagDomainMembers.Any(tdm => IsNonDefaultCurrencyUsageIndicator(tdm) && !IsNonDefaultCurrencyHoldingZDimension(currentTableZDimensionMembers));
        }

        public void TryExtractCurrency(string anchorId, ref string monetaryValue)
        {
            Ensure.That(anchorId, nameof(anchorId)).IsNotNullOrWhiteSpace();
            Ensure.That(monetaryValue, nameof(monetaryValue)).IsNotNullOrWhiteSpace();

            var currency = GetCurrency(monetaryValue);
            if (currency == null)
            {
                return;
            }

            _tagUnitUpdateService.TrySetUnitForTag(anchorId, currency.Id);
            // This runs only after a match, so the value keeps its text when no currency is found;
            // for example "usd1200" becomes "1200" once "USD" is found.
            monetaryValue = monetaryValue.Substring(3);
        }

        private static IEnumerable<BaseDomainMemberReference> GetTagDomainMembers(IXbrlTag tag)
        {
            return tag.ScenarioContent.Concat(tag.SegmentContent);
        }

        private static bool IsNonDefaultCurrencyUsageIndicator(BaseDomainMemberReference memberReference)
        {
            return Tagging.Contracts.Constants.NonDefaultCurrencyUsageIndicators.Contains(memberReference);
        }

        private static bool IsNonDefaultCurrencyHoldingZDimension(IEnumerable<BaseDomainMemberReference> dimensionMembers)
        {
            return dimensionMembers.Any(m => Tagging.Contracts.Constants.CurrencyHoldingDimensionNames.Contains(m.Dimension));
        }

        private XbrlUnit GetCurrency(string monetaryValue)
        {
            if (monetaryValue.Length < 3)
            {
                return null;
            }

            return _reportingSettingsService.TryFindCurrency(monetaryValue.Substring(0, 3).ToUpper());
        }
    }
}
