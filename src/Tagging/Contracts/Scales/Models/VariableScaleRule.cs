/*
 * Represents one scale rule: an absolute-value range plus an optional set of condition prefixes,
 * yielding a fixed decimals Value. The constructor parses the condition string once into allowed
 * prefixes and an "any" flag. AreRuleConditionsSatisfied checks both the range and the condition
 * on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tagging.Contracts.Scales.Models
{
    public class VariableScaleRule : IVariableScaleRule
    {
        private const string AnyConditionString = "Any";
        private static readonly string[] OrConditionSeparators = new[] { "||", "Or", "OR" };
        private readonly decimal _from;
        private readonly decimal _to;
        private readonly bool _isAnyCondition;
        private readonly IReadOnlyCollection<string> _allowedConditions;

        public VariableScaleRule(string condition, decimal from, decimal to, int value)
        {
            // Only a null or empty condition, or exactly "Any", counts as unconditional; "any" or
            // " Any " does not.
            _isAnyCondition = string.IsNullOrEmpty(condition) || condition == AnyConditionString;
            _allowedConditions = GetAllowedConditionValues(condition);
            _from = from;
            _to = to;
            Value = value;
        }

        public int Value { get; private set; }

        public bool AreRuleConditionsSatisfied(decimal value, string conditionalValue)
        {
            var absoluteValue = Math.Abs(value);

            // The range is inclusive at _from and exclusive at _to, applied to the absolute value.
            // With from 0 and to 1000, -999 matches but 1000 does not. For example, with condition
            // "EUR || USD", a conditional value "USD1" matches, while a null conditional value
            // fails.
            return _from <= absoluteValue &&
                   absoluteValue < _to &&
                   (_isAnyCondition || (conditionalValue != null && _allowedConditions.Any(s => conditionalValue.StartsWith(s))));
        }

        /// <summary>
        /// Text is split on "||", "Or" or "OR", and each piece is trimmed, with empty pieces
        /// dropped. For example, "A Or B" becomes ["A","B"], and a null condition becomes an empty
        /// list.
        /// </summary>
        private IReadOnlyCollection<string> GetAllowedConditionValues(string conditions)
            => (conditions ?? string.Empty)
                .Split(OrConditionSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .ToList();
    }
}
