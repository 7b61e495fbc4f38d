/*
 * Pairs a non-blank identifier with a non-null rule view model, rejecting blank or null arguments
 * at construction; both are read-only afterward.
 */
using Data.Interfaces;
using EnsureThat;

namespace Services.CalculationAdaptor
{
    internal sealed class RuleInfo
    {
        public RuleInfo(string id, ICustomValidationRuleViewModel rule)
        {
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();
            Ensure.That(rule, nameof(rule)).IsNotNull();

            this.Id = id;
            this.Rule = rule;
        }

        public string Id { get; }

        public ICustomValidationRuleViewModel Rule { get; }
    }
}
