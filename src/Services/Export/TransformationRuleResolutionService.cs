/*
 * Chooses the long-date, short-date and numeric transformation rules for an export and returns
 * them in that tuple order. For a registry at version 4 or above, it first builds the document's
 * own three rules from its format culture and custom date format. It then picks matching registry
 * rules by language and a sample date, by format prefix, or by decimal separator. It returns
 * clones that take over the document's culture and format details. Below version 4, rules are
 * looked up by the names in the rule map, and rules with the map's culture are preferred.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Enums;
using Unity;
using SuccincT.Options;

namespace Services.Export
{
    internal sealed class TransformationRuleResolutionService : ITransformationRuleResolutionService
    {
        #region Public Methods

        public (XbrlTransformationRule, XbrlTransformationRule, XbrlTransformationRule) GetTransformationRules(IRatDocument document, XbrlTransformationRuleRegistry ruleRegistry, TransformationRuleMap ruleMap)
        {
            // A registry at version 3 uses name lookup; a registry at version 4 or above uses
            // matching driven by the document.
            if(ruleRegistry.Version >= 4)
            {
                return GetTrfRulesFromRegistryWithVersionGreaterThanOrEqualFour(document, ruleRegistry);
            }
            return GetTrfRulesFromRegistryWithVersionLessThanFour(ruleRegistry, ruleMap);
        }
        #endregion

        #region Private Methods

        private static (XbrlTransformationRule, XbrlTransformationRule, XbrlTransformationRule) GetTrfRulesFromRegistryWithVersionLessThanFour(XbrlTransformationRuleRegistry ruleRegistry, TransformationRuleMap ruleMap)
        {
            var culture = ruleMap.Culture.AsStringOption();

            var longDateTrfRule = FindTransformationRule(ruleRegistry.Rules, ruleMap.LongDateRuleName, culture);
            var shortDateTrfRule = FindTransformationRule(ruleRegistry.Rules, ruleMap.ShortDateRuleName, culture);
            var numericTrfRule = FindTransformationRule(ruleRegistry.Rules, ruleMap.NumericRuleName, culture);
            
            return (longDateTrfRule, shortDateTrfRule, numericTrfRule);
        }

        private static XbrlTransformationRule FindTransformationRule(IReadOnlyCollection<XbrlTransformationRule> transformationRules, string ruleName, Option<string> culture)
        {
            // If the culture holds a value such as "en-GB", this returns the first rule with the
            // name and that culture, or else the first rule with the name in any culture. Without
            // a culture, only the name is matched. The result is null when no rule has the name.
            return culture.MatchResult(c => transformationRules.FirstOrDefault(r => r.Name == ruleName && r.Culture == c) ?? FindTransformationRule(transformationRules, ruleName), () => FindTransformationRule(transformationRules, ruleName));
        }

        private static XbrlTransformationRule FindTransformationRule(IEnumerable<XbrlTransformationRule> transformationRules, string ruleName)
        {
            // If several rules share a name, the first in registry order wins.
            return transformationRules.FirstOrDefault(r => r.Name == ruleName);
        }

        private static (XbrlTransformationRule, XbrlTransformationRule, XbrlTransformationRule) GetTrfRulesFromRegistryWithVersionGreaterThanOrEqualFour(IRatDocument document, XbrlTransformationRuleRegistry ruleRegistry)
        {
            var (documentLongDateTrfRule, documentShortDateTrfRule, documentNumericTrfRule) = GetDocumentTransformationRules(document);

            var taxonomyLongDateTrfRule = TryGetTaxonomyLongDateTrfRule(documentLongDateTrfRule, ruleRegistry);
            var taxonomyShortDateTrfRule = GetTaxonomyShortDateTrfRule(documentShortDateTrfRule, ruleRegistry);
            var taxonomyNumericTrfRule = TryGetTaxonomyNumericTrfRule(documentNumericTrfRule, ruleRegistry);

            return (taxonomyLongDateTrfRule, taxonomyShortDateTrfRule, taxonomyNumericTrfRule);
        }

        private static (XbrlTransformationRule, XbrlTransformationRule, XbrlTransformationRule) GetDocumentTransformationRules(IRatDocument document)
        {
            var formatCulture = document.FormatCulture;
            // CultureInfo throws for a culture name it does not recognise, which ends the whole
            // resolution.
            var cultureInfo = new CultureInfo(formatCulture);
            var dateCustomFormat = document.AuthorSettings.DateCustomFormat.OrValue(string.Empty);
            var xbrlTransformationRules = Data.XbrlTransformationRule.GetXbrlTransformationRules(cultureInfo, dateCustomFormat);

            // Single throws if the generated set has no rule named "long" or more than one; the
            // same holds for "short" and "numeric".
            var documentLongDateTrfRule = xbrlTransformationRules.Single(r => r.Name == "long");
            var documentShortDateTrfRule = xbrlTransformationRules.Single(r => r.Name == "short");
            var documentNumericTrfRule = xbrlTransformationRules.Single(r => r.Name == "numeric");

            return (documentLongDateTrfRule, documentShortDateTrfRule, documentNumericTrfRule);
        }

        private static XbrlTransformationRule TryGetTaxonomyLongDateTrfRule(XbrlTransformationRule documentLongDateTrfRule, XbrlTransformationRuleRegistry ruleRegistry)
        {
            var trfRuleLanguageCodes = GetTrfRuleLanguageCodes(documentLongDateTrfRule);
            // A sample date is rendered in the document's long format, and a registry rule
            // qualifies only if its ValidValueRegex accepts that text.
            var defaultDateInLongStringFormat = Data.XbrlTransformationRule.GetDefaultDateInStringFormat(documentLongDateTrfRule.FormatString, documentLongDateTrfRule.GetFormatProvider());

            // A rule with no Lang or no ValidValueRegex is never chosen, because an empty option
            // maps to false.
            var trfRule = ruleRegistry.Rules
                .FirstOrDefault(r => r.DataType == DataType.Date &&
                                     r.Lang.FastMap(l => trfRuleLanguageCodes.Contains(l)).OrValue(false) &&
                                     r.ValidValueRegex.FastMap(vvr => vvr.IsMatch(defaultDateInLongStringFormat)).OrValue(false));

            // The registry rule is cloned before its Culture and FormatString are overwritten, so
            // the registry itself is left unchanged. The result is null when nothing matches.
            var clone = trfRule?.Clone<XbrlTransformationRule>();
            if (clone != null)
            {
                clone.Culture = documentLongDateTrfRule.Culture;
                clone.FormatString = documentLongDateTrfRule.FormatString;
            }

            return clone;
        }

        private static ISet<string> GetTrfRuleLanguageCodes(XbrlTransformationRule transformationRule)
        {
            // This walks up the parent cultures until it reaches the one with an empty name,
            // collecting each name and its two-letter language code. For "de-CH" it adds "de-CH"
            // and "de", then "de" again through the parent, which the set removes, giving
            // {"de-CH", "de"}.
            var cultureInfo = new CultureInfo(transformationRule.Culture);
            var codes = new HashSet<string>();
            while (!string.IsNullOrEmpty(cultureInfo.Name))
            {
                codes.Add(cultureInfo.Name);
                codes.Add(cultureInfo.TwoLetterISOLanguageName);
                cultureInfo = cultureInfo.Parent;
            }
            return codes;
        }

        private static string GetDefaultDateInStringFormat(XbrlTransformationRule dateTransformationRule)
        {
            return Data.XbrlTransformationRule.GetDefaultDateInStringFormat(dateTransformationRule.FormatString, dateTransformationRule.GetFormatProvider());
        }

        private static XbrlTransformationRule GetTaxonomyShortDateTrfRule(XbrlTransformationRule documentShortDateTrfRule, XbrlTransformationRuleRegistry ruleRegistry)
        {
            var defaultDateInShortDateFormat = GetDefaultDateInStringFormat(documentShortDateTrfRule);
            // Unlike the long-date and numeric lookups, First throws when no rule matches. A rule
            // qualifies when its FormatStringStart, compared ignoring case, begins the document's
            // short format (a start of "dd" matches "dd.MM.yyyy") and its regex accepts the sample
            // short date.
            var trfRule = ruleRegistry.Rules.First(r => r.DataType == DataType.Date &&
                                                        r.FormatStringStart.FastMap(s => documentShortDateTrfRule.FormatString.StartsWith(s  , System.StringComparison.OrdinalIgnoreCase)).OrValue(false) &&
                                                        r.ValidValueRegex.FastMap(vvr => vvr.IsMatch(defaultDateInShortDateFormat)).OrValue(false))
                .Clone<XbrlTransformationRule>();
            trfRule.Culture = documentShortDateTrfRule.Culture;
            trfRule.FormatString = documentShortDateTrfRule.FormatString;

            return trfRule;
        }

        private static XbrlTransformationRule TryGetTaxonomyNumericTrfRule(XbrlTransformationRule documentNumericTrfRule, XbrlTransformationRuleRegistry ruleRegistry)
        {
            // The first numeric registry rule whose decimal separator equals the document's is
            // cloned. When there is none, null is returned.
            var trfRule = ruleRegistry.Rules.FirstOrDefault(r => r.DataType == DataType.Numeric && r.DecimalSeparator == documentNumericTrfRule.DecimalSeparator)?.Clone<XbrlTransformationRule>();
            if (trfRule == null)
            {
                return null;
            }
            // The decimal separator already agrees, so only a differing culture also brings in the
            // document's thousands separator. When the cultures are equal, the registry's
            // thousands separator is kept.
            if (trfRule.Culture != documentNumericTrfRule.Culture)
            {
                trfRule.Culture = documentNumericTrfRule.Culture;
                trfRule.ThousandsSeparator = documentNumericTrfRule.ThousandsSeparator;
            }

            return trfRule;
        }
        #endregion
    }
}
