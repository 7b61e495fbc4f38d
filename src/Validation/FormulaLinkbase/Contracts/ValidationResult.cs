/*
 * Immutable report for one validation rule, carrying its id, severity, description, taxonomy
 * message, rule and display expressions, and the assertion outcomes gathered for it. Assertions
 * are wrapped through ToReadOnlySafely, which is handed AssertionResult.CreateError as a method
 * group. A result counts as coming from a calculation only when a calculation node id is present.
 */
using System;
using System.Collections.Generic;
using static Common.Extensions.EnumerableExtensions;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Contracts
{
    public sealed class ValidationResult
    {
        public ValidationResult(
            string validationRuleId,
            IEnumerable<AssertionResult> evaluations,
            Severity severity,
            string description,
            string taxonomyErrorMessage,
            string ruleExpression,
            string displayExpression,
            Option<Guid> calculationNodeId)
        {
            ValidationRuleId = validationRuleId;
            Severity = severity;
            Description = description;
            TaxonomyErrorMessage = taxonomyErrorMessage;
            RuleExpression = ruleExpression;
            DisplayExpression = displayExpression;
            CalculationNodeId = calculationNodeId;
            // Only the method group is passed here, so CreateError runs only if the extension
            // calls it.
            Assertions = evaluations.ToReadOnlySafely(
                AssertionResult.CreateError);
        }

        public string ValidationRuleId { get; }

        public IReadOnlyCollection<AssertionResult> Assertions { get; }

        public Severity Severity { get; }

        public string Description { get; }

        public string TaxonomyErrorMessage { get; }

        public string RuleExpression { get; }

        public string DisplayExpression { get; }

        public Option<Guid> CalculationNodeId { get; }

        /// <summary>
        /// Derived on each read from CalculationNodeId, so None gives false.
        /// </summary>
        public bool IsFromCalculation => CalculationNodeId.HasValue;
    }
}
