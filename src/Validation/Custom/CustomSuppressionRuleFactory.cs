/*
 * Creates content-suppression rules from a fresh rule supplied by the validation rule factory,
 * with an invariant expression that holds only when every listed anchor equals zero.
 */
namespace Validation.Custom
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using Validation.Contracts.CustomValidation;

    internal sealed class CustomSuppressionRuleFactory : ICustomSuppressionRuleFactory
    {
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;

        public CustomSuppressionRuleFactory(ICustomValidationRuleFactory customValidationRuleFactory)
        {
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            _customValidationRuleFactory = customValidationRuleFactory;
        }

        public ICustomValidationRuleViewModel CreateSuppressIfAllValuesAreZeroRule(IReadOnlyCollection<string> anchorIds)
        {
            var rule = _customValidationRuleFactory.Create();
            rule.Type = CustomValidationRuleType.ContentSuppression;
            rule.InvariantExpression = GetInvariantExpression(anchorIds);
            // The same ids are stored in AnchorIds as in the expression, which matters because
            // serialisation keeps only ids found in InvariantExpression.
            rule.AnchorIds.AddRange(anchorIds);

            return rule;
        }

        private static string GetInvariantExpression(IEnumerable<string> anchorIds)
        {
            // Ids "a" and "b" give "IF(a=0 And b=0 ,true,false)"; an empty collection gives "IF(
            // ,true,false)".
            return $"IF({string.Join(" And ", anchorIds.Select(ai => ai + "=0"))} ,true,false)";
        }
    }
}
