/*
 * Turns the document's active custom validation rules into validation results. Each rule is
 * evaluated through the injected service, and its outcome becomes either a pass or a non-blocking
 * failure, with a message taken from the resources. The results come from a Select, so the service
 * is called again for each rule every time the caller enumerates them.
 */
namespace Validation.Custom
{
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using Validation.Contracts;
    using global::Validation.Properties;
    using global::Validation.Contracts.CustomValidation;

    internal sealed class CustomRulesValidator : ICustomRulesValidator
    {
        private readonly ICustomValidationService _customValidationService;

        public CustomRulesValidator(ICustomValidationService customValidationService)
        {
            Ensure.That(customValidationService, nameof(customValidationService)).IsNotNull();

            _customValidationService = customValidationService;
        }

        public IEnumerable<IValidationResult> Validate(IRatDocument document)
        {
            // The document is checked up front because both rule lookup and evaluation read from
            // it.
            Ensure.That(document, nameof(document)).IsNotNull();

            return Validate(GetRules(document), document);
        }

        private static IEnumerable<ICustomValidationRuleViewModel> GetRules(IRatDocument document)
        {
            // Inactive rules produce no result at all, not even a pass, so they do not appear in
            // the output.
            return document.CustomValidationRules.GetValidationRules().Where(rule => rule.IsActive);
        }

        private IEnumerable<IValidationResult> Validate(
          IEnumerable<ICustomValidationRuleViewModel> rules,
          IRatDocument document)
        {
            // The results are deferred, so enumerating them twice evaluates every expression
            // twice.
            return rules.Select(r => ValidateRule(r, document));
        }

        private ValidationResult ValidateRule(ICustomValidationRuleViewModel rule, IRatDocument document)
        {
            var validationRuleResult = _customValidationService.GetCustomValidationRuleResult(rule, document);

            return CreateValidationResult(validationRuleResult, rule);
        }

        private static ValidationResult CreateValidationResult(CustomValidationRuleResult ruleResult, ICustomValidationRuleViewModel rule)
        {
            // A rule passes if either flag on the service result is set. Any other outcome becomes
            // FailNonBlocking and never a blocking failure.
            var isPassed = ruleResult.IsBooleanTrue || ruleResult.IsZero;
            // ToList copies the rule's anchors into a new list, so the result does not share the
            // rule's collection.
            return new ValidationResult
            {
                CustomRuleId = rule.Id,
                AnchorIds = rule.AnchorIds.ToList(),
                Category = Resources.CustomRuleValidatorCategory,
                Result = isPassed
                    ? ValidationResultType.Pass
                    : ValidationResultType.FailNonBlocking,
                Message = GetResultMessage(isPassed, rule, ruleResult)
            };
        }

        /// <summary>
        /// A failure message carries the rule name and the evaluated result text, while a pass
        /// message carries only the name.
        /// </summary>
        private static string GetResultMessage(bool isPassed, ICustomValidationRuleViewModel rule, CustomValidationRuleResult ruleResult)
        {
            if (!isPassed)
            {
                return string.Format(Resources.CustomRuleValidatorFailMessage_2args, rule.Name, ruleResult.Result);
            }

            return string.Format(Resources.CustomRuleValidatorPassMessage_1arg, rule.Name);
        }
    }
}
