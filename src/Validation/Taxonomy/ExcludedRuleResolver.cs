/*
 * Decides whether a rule id is on a configured exclusion list. Entries without '*' go into a
 * case-insensitive exact-match set. Entries with '*' become case-insensitive compiled regexes in
 * which each '*' stands for '.*'. A lookup checks the set first and then each regex.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Extensions;
using Common.Helpers;
using Validation.Contracts;

namespace Validation.Taxonomy
{
    internal sealed class ExcludedRuleResolver : IExcludedRuleResolver
    {
        private readonly ISet<string> _excludedRuleIds;
        private readonly IReadOnlyCollection<Regex> _excludedRuleIdRegexps;        

        public ExcludedRuleResolver(string rulesExclusionList) : this(ValueListHelper.Split(rulesExclusionList))
        {
        }

        public ExcludedRuleResolver(IEnumerable<string> excludedRuleIds)
        {
            // Each entry becomes a pair of its pattern and whether it is a wildcard pattern, and
            // both collections are then built from these pairs.
            var excludedRules = excludedRuleIds.Select(GetExcludedRule).ToReadOnly();

            _excludedRuleIds             = GetExcludedRuleIds(excludedRules);
            _excludedRuleIdRegexps   = GetExcludedRuleIdRegexps(excludedRules);
        }

        public bool IsExcludedRule(string ruleId)
        {
            // The regexes are not anchored, so a match anywhere in the id counts. For example, the
            // pattern "v12.*" also matches "xv123".
            return _excludedRuleIds.Contains(ruleId) || 
                   _excludedRuleIdRegexps.Any(r => r.IsMatch(ruleId));
        }

        private static (string ruleId, bool isRegexp) GetExcludedRule(string ruleId)
        {
            if (!ruleId.Contains("*"))
            {
                return (ruleId, false);
            }

            // For example, "v12*" becomes "v12.*", and "a*b*" becomes "a.*b.*".
            return (ruleId.Replace("*", ".*"), true);
        }

        private static ISet<string> GetExcludedRuleIds(IEnumerable<(string ruleId, bool isRegexp)> excludedRules)
        {
            // Exact ids that differ only in case collapse into one set entry.
            return excludedRules
                    .Where(riwf => !riwf.isRegexp)
                    .Select(riwf => riwf.ruleId)
                    .ToHashSet(System.StringComparer.OrdinalIgnoreCase);
        }

        private static IReadOnlyCollection<Regex> GetExcludedRuleIdRegexps(IEnumerable<(string ruleId, bool isRegexp)> excludedRules)
        {
            return excludedRules
                    .Where(riwf => riwf.isRegexp)
                    .Select(riwf => new Regex(riwf.ruleId, RegexOptions.IgnoreCase | RegexOptions.Compiled))
                    .ToReadOnly();
        }
    }
}
