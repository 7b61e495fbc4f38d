/*
 * Evaluates one rule against a document in a fixed order: it fills the rule's cell reference
 * values through the expression calculation service and records the anchors it returns. If the
 * rule may be skipped and a referenced cell is empty, it returns an ignored result. Otherwise it
 * sets the display formulas and calculates the expression, and the builder turns the outcome into
 * pass, fail or error. Any exception is logged and becomes an error result from the same builder.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Logging;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;
using Validation.Taxonomy.FormulaParser;

namespace Validation.Taxonomy
{
    /// <summary>
    /// Evaluates a single DPM rule against a document and turns the outcome or any exception into a
    /// validation result.
    /// </summary>
    internal sealed class DpmCalculationService : IDpmCalculationService
    {        
        private readonly ILoggerFacade _logger;
        private readonly IFormulaExpressionCalculationService _expressionCalculationService;

        /// <summary>
        /// Both dependencies are checked for null here, so the methods below can use them without
        /// checks.
        /// </summary>
        public DpmCalculationService(ILoggerFacade logger, IFormulaExpressionCalculationService expressionCalculationService)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(logger, nameof(logger)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(expressionCalculationService, nameof(expressionCalculationService)), null);

            _logger = logger;
            _expressionCalculationService = expressionCalculationService;
        }

        public DpmValidationResult GetValidationResult(IDpmValidationRule rule, IRatDocument document, ITableCellSearchCache cache)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(rule, nameof(rule)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(document, nameof(document)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(cache, nameof(cache)), null);

            // A new builder per call is needed because every Create method returns the builder's
            // single result instance.
            var resultBuilder = new DpmValidationResult.DpmValidationResultBuilder();

            // The try also covers filling cell values, so a failure while reading the document
            // becomes an error result too.
            try
            {
                // Cell values must be filled before the missing-value check, because that check
                // reads each reference's Value.
                IReadOnlyCollection<string> anchors = SetCellReferencesValues(rule, document, cache);
                // If filling values throws, this line is never reached and the error result keeps
                // its initial empty anchor list.
                resultBuilder.SetUsedAnchors(anchors);

                // The references are materialized once so the missing check walks a fixed list.
                var cellReferences = rule.Expression.GetCellReferences().ToList();
                // Rules allowed to skip missing data are ignored as soon as any referenced cell
                // has an empty value.
                if (rule.CanIgnoreRuleIfAnyValueIsMissing && IsAnyReferencedCellMissingInDocument(cellReferences))
                {
                    // The ignored result carries the formula with anchor names but an empty
                    // formula with values.
                    return CreateRuleIgnoredResult(resultBuilder, rule);
                }

                // Display formulas are built before calculating, so a failed calculation still
                // leaves them set on the builder when the catch creates an error result.
                SetFormulasInResult(resultBuilder, rule, document.FormatCulture);
                var calcResult = CalculateRuleResult(rule);
                // A non-boolean result yields an error that still records IsBlocking; false yields
                // Fail with the rule's message, and true yields Pass with no message.
                return resultBuilder.Create(calcResult, document.FormatCulture, rule.ErrorMessage, rule.IsBlocking);
            }
            catch (System.Exception exc)
            {
                _logger.Log($"Exception thrown during GetCustomValidationRuleResult().\nException : {exc}\nMessage : {exc.Message}\nStackTrace : {exc.StackTrace}", Category.Exception, Priority.None);

                // The error result keeps whatever the builder already holds, such as anchors and
                // formulas set before the exception.
                return resultBuilder.CreateError();
            }
        }

        private DpmValidationResult CreateRuleIgnoredResult(IDpmValidationResultBuilder resultBuilder, IDpmValidationRule rule)
        {
            var converter = new RuleToDisplayStringConverter(rule.Expression.Formula);
                                        
            resultBuilder.SetFormulasWithNames(converter.ToFormulaWithAnchorNames());

            return resultBuilder.CreateIgnored();
        }

        private void SetFormulasInResult(IDpmValidationResultBuilder resultBuilder, IDpmValidationRule rule, string formatCulture)
        {
            var ruleConverter = new RuleToDisplayStringConverter(rule.Expression.Formula);
            var formulaWithNames = ruleConverter.ToFormulaWithAnchorNames();
            // The values text depends on the reference values filled in earlier, formatted in the
            // document's culture.
            var formulaWithValues = ruleConverter.ToFormulaWithValues(formatCulture);

            resultBuilder.SetFormulasWithNames(formulaWithNames);
            resultBuilder.SetFormulasWithValues(formulaWithValues);
        }

        private IValueElement CalculateRuleResult(IDpmValidationRule rule)
        {
            return _expressionCalculationService.CalculateExpressionResult(rule.Expression);
        }

        private IReadOnlyCollection<string> SetCellReferencesValues(IDpmValidationRule rule, IRatDocument document, ITableCellSearchCache cache)
        {
            // Missing values are treated strictly only for rules that cannot be ignored.
            return _expressionCalculationService.SetCellReferencesValues(rule.Expression, !rule.CanIgnoreRuleIfAnyValueIsMissing, document, cache);
        }

        private bool IsAnyReferencedCellMissingInDocument(IEnumerable<ITableCellReference> cellReferences)
        {
            // With no references the result is false, so a rule without cells is never ignored.
            return cellReferences.Any(c => c.Value is TableCellEmptyValue);
        }
    }
}
