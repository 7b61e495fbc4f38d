/*
 * Chooses a decimals count from an ordered list of scale rules, and exposes a scale reference
 * built from its id and name. CalculateRequiredDecimals returns the Value of the first rule whose
 * conditions are satisfied.
 */
using Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tagging.Contracts.Scales.Models
{
    public class VariableScaleDefinition : IVariableScaleDefinition
    {
        private readonly string _name;
        private readonly IReadOnlyCollection<IVariableScaleRule> _rules;

        public VariableScaleDefinition(Guid id, string name, IEnumerable<IVariableScaleRule> rules)
        {
            Id = id;
            _name = name;
            // The rules are copied into a list, so their order is fixed at construction and
            // decides which rule wins.
            _rules = rules.ToList();
        }

        public Guid Id { get; private set; }

        public IScale GetScaleReference()
        {
            return new VariableScaleReference(Id, _name);
        }

        public int CalculateRequiredDecimals(decimal dataObjectValue, string conditionalValue)
        {
            // The first matching rule wins, even when later rules also match. If no rule matches,
            // InvalidOperationException is thrown.
            var rule = _rules.FirstOrDefault(r => r.AreRuleConditionsSatisfied(dataObjectValue, conditionalValue));
            if (rule == null)
            {
                throw new InvalidOperationException("Required decimals can not be calculated.");
            }

            return rule.Value;
        }
    }
}
