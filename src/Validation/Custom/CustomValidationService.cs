/*
 * Evaluates a custom rule's invariant expression against the document with the calculation service
 * and wraps the outcome as success, holding a text form of the value, or as failure. Exceptions
 * from evaluation or formatting are logged and turned into a failure, so callers get a result
 * object instead. Dates are formatted with the invariant culture and decimals with the current
 * culture. A decimal zero whose located anchors all hold empty values becomes an empty string, so
 * blank inputs are not shown as 0. The class also exposes an anchor-name lookup that goes straight
 * to the naming service.
 */
namespace Validation.Custom
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Common;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using Prism.Logging;
    using Services.Contracts;
    using ExpressionCalculator;
    using Contracts.CustomValidation;

    internal sealed class CustomValidationService : ICustomValidationService
    {
        private readonly IExpressionCalculationService _expressionCalculationService;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly ILoggerFacade _logger;

        public CustomValidationService(
            IExpressionCalculationService expressionCalculationService,
            ITagAnchorNamingService tagAnchorNamingService,
            ILoggerFacade logger)
        {
            Ensure.That(expressionCalculationService, nameof(expressionCalculationService)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _expressionCalculationService = expressionCalculationService;
            _tagAnchorNamingService = tagAnchorNamingService;
            _logger = logger;
        }

        public CustomValidationRuleResult GetCustomValidationRuleResult(ICustomValidationRuleViewModel rule, IRatDocument document)
        {
            try
            {
                // The same anchor ids are passed to the calculator and later used to decide
                // whether a zero came only from empty inputs.
                var xbrlCalculationResult =
                    _expressionCalculationService.GetExpressionResult(
                        rule.InvariantExpression,
                        rule.AnchorIds,
                        document);

                // A null expression result fails here, while any non-null value succeeds with its
                // text form.
                return TryParseResult(xbrlCalculationResult, rule.AnchorIds, document, out var validationRuleResult)
                    ? CustomValidationRuleResult.CreateSuccess(validationRuleResult)
                    : CustomValidationRuleResult.CreateFailure();
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            // Only reached after an exception has been caught and logged.
            return CustomValidationRuleResult.CreateFailure();
        }

        public string GetCustomValidationAnchorName(string anchorId, IRatDocument document)
        {
            return _tagAnchorNamingService.GetTagAnchorName(anchorId, document);
        }

        private bool TryParseResult(
            object result,
            IEnumerable<string> usedAnchorIds,
            IRatDocument document,
            out string validationRuleResult)
        {
            if (result is DateTime)
            {
                validationRuleResult = Convert.ToDateTime(result).ToString(CultureInfo.InvariantCulture);
                return true;
            }

            if (result is decimal)
            {
                var decimalValue = Convert.ToDecimal(result);
                // With anchors "a" holding an empty value and "b" not found, a result of 0 becomes
                // the empty string, while 12.5 becomes "12,5" under a culture that uses a decimal
                // comma.
                validationRuleResult = IsZeroResultFromAnchorsWithNullValues(decimalValue, usedAnchorIds, document)
                    ? string.Empty
                    : decimalValue.ToString(CultureInfo.CurrentCulture);

                return true;
            }

            // Other types fall back to ToString, so true becomes "True", and a null result yields
            // an empty string and false.
            validationRuleResult = result?.ToString() ?? string.Empty;
            return result != null;
        }

        private bool IsZeroResultFromAnchorsWithNullValues(
            decimal decimalValue,
            IEnumerable<string> usedAnchorIds,
            IRatDocument document)
        {
            return decimalValue == decimal.Zero && AreAllUsedObjectsNulls(usedAnchorIds, document);
        }

        /// <summary>
        /// Anchor ids not found in the document are ignored. If none are found the method returns
        /// false, so a zero result is still shown as "0".
        /// </summary>
        private bool AreAllUsedObjectsNulls(IEnumerable<string> usedAnchorIds, IRatDocument document)
        {
            var usedAnchors =
                usedAnchorIds
                    .Select(anchorId => document.TagAnchors.TryFind(anchorId))
                    .Where(db => db != null)
                    .ToList();

            if (usedAnchors.Any())
            {
                return usedAnchors.All(obj => string.IsNullOrEmpty(obj.Data.Value));
            }

            return false;
        }

        private void LogError(Exception ex)
        {
            // The text of ex already includes the message and stack trace; they are also written
            // out on their own lines.
            string msg = $"Exception thrown during GetCustomValidationRuleResult().\n" +
                         $"Exception : {ex}\n" +
                         $"Message : {ex.Message}\n" +
                         $"StackTrace : {ex.StackTrace}";

            _logger.Log(msg, Category.Exception, Priority.None);
        }
    }
}
