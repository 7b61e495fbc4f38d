/*
 * Declares a scale rule with an integer Value that checks a data object's value and an optional
 * conditional string against its conditions.
 */
namespace Tagging.Contracts.Scales.Models
{
    using JetBrains.Annotations;

    public interface IVariableScaleRule
    {
        int Value { get; }

        bool AreRuleConditionsSatisfied(decimal dataObjectValue, [CanBeNull] string conditionalValue);
    }
}
