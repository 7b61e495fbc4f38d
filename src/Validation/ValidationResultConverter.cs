/*
 * Converts formula linkbase validation results into display results, one per assertion. Duplicated
 * fact groups are computed once per call and tag anchor positions once per validation result, and
 * both are passed with each assertion to injected services that resolve anchor ids and messages.
 * The display expression becomes a format pattern built from the first assertion's variable names.
 * The other assertions' variables are reordered to match, and each assertion's values are
 * localized into that pattern. In failed calculation results, variables without facts are written
 * as a placeholder, which is later stripped along with a neighbouring plus or minus.
 */
using EnsureThat;
using Common.Extensions;
using Common.Helpers;
using Data;
using Tagging.Contracts;
using Validation.Contracts;
using Validation.FormulaLinkbase.Contracts;
using Validation.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using SuccincT.Options;
using Common;
using DevExpress.XtraRichEdit.API.Native;
using Common.DevExpressExtensions;
using Data.Interfaces;
using MoreLinq;

namespace Validation
{
    internal sealed class ValidationResultConverter : IValidationResultConverter
    {
        /// <summary>
        /// Written for each fact-less variable of failed calculation assertions, and
        /// RemovePlaceholders throws if any occurrence survives.
        /// </summary>
        private const string MissingValuePlaceholder = "[{[]}]";

        /// <summary>
        /// Matches runs that start at the beginning or at a double quote and end at the next quote
        /// or at the end, which are the unquoted parts, and quoted text is skipped. Example: f(a,
        /// "x,y") becomes f(a; "x,y").
        /// </summary>
        private static readonly Regex NonQuotedExpressionPartsRegex = new Regex("(?:^|\")([^\"]*)(?:\"|$)", RegexOptions.Compiled);
        /// <summary>
        /// Takes the placeholder together with a preceding + or - and spaces, or, when no operator
        /// precedes it, with a following + or - that must be present. Example: a + placeholder = b
        /// becomes a = b, and placeholder - a = b becomes -a = b.
        /// </summary>
        private static readonly Regex MissingValuePlaceholderRegex = new Regex(@"(?:^\s*||(?<=\=\s*)|\s*(?<startOperator>\+|\-)\s*)" + Regex.Escape(MissingValuePlaceholder) + @"(?(startOperator)|\s*(?<endOperator>\+|\-)\s*)", RegexOptions.Compiled);

        private readonly IDuplicateFactsService _duplicateFactsService;
        private readonly IEnrichedTaxonomyMessageResolver _enrichedTaxonomyMessageResolver;
        private readonly IValidationRuleTagAnchorIdsResolvingService _validationRuleTagAnchorIdsResolvingService;
        private readonly IValidationMessageResolver _validationMessageResolver;

        public ValidationResultConverter(IDuplicateFactsService duplicateFactsService,
            IEnrichedTaxonomyMessageResolver enrichedTaxonomyMessageResolver,
            IValidationRuleTagAnchorIdsResolvingService validationRuleTagAnchorIdsResolvingService,
            IValidationMessageResolver validationMessageResolver)
        {
            // EnsureThat throws for any null dependency, so the fields are never null.
            Ensure.That(duplicateFactsService, nameof(duplicateFactsService)).IsNotNull();
            Ensure.That(enrichedTaxonomyMessageResolver, nameof(enrichedTaxonomyMessageResolver)).IsNotNull();
            Ensure.That(validationRuleTagAnchorIdsResolvingService, nameof(validationRuleTagAnchorIdsResolvingService)).IsNotNull();
            Ensure.That(validationMessageResolver, nameof(validationMessageResolver)).IsNotNull();

            _duplicateFactsService = duplicateFactsService;
            _enrichedTaxonomyMessageResolver = enrichedTaxonomyMessageResolver;
            _validationRuleTagAnchorIdsResolvingService = validationRuleTagAnchorIdsResolvingService;
            _validationMessageResolver = validationMessageResolver;
        }

        public IEnumerable<IValidationResult> GetFormulaLinkbaseResultsInDisplayFormat(
            IReadOnlyCollection<Validation.FormulaLinkbase.Contracts.ValidationResult> validationResults, bool shouldUseEnrichedTaxonomyMessagesInsteadMessage, IRatDocument document,
            CultureInfo cultureInfo)
        {
            // Empty input returns at once without reading the document, and otherwise the
            // SelectMany is deferred, so each enumeration repeats the conversion.
            if (!validationResults.Any())
            {
                return Enumerable.Empty<IValidationResult>();
            }

            // Built eagerly once per call and shared by every result, since it depends only on the
            // document's XBRL tags.
            var duplicatedFactGroupsContainer = CreateDuplicatedFactGroupsContainer(document);

            return validationResults.SelectMany(vr => ToDisplayValidationResultFormat(vr, shouldUseEnrichedTaxonomyMessagesInsteadMessage, document, duplicatedFactGroupsContainer, cultureInfo));
        }

        private FactGroupsContainer CreateDuplicatedFactGroupsContainer(IRatDocument document)
        {
            return new FactGroupsContainer(_duplicateFactsService.GetDuplicatedFactGroups(document.XbrlTags.Items));
        }

        private IEnumerable<IValidationResult> ToDisplayValidationResultFormat(Validation.FormulaLinkbase.Contracts.ValidationResult result, bool shouldUseEnrichedTaxonomyMessagesInsteadMessage, IRatDocument document, FactGroupsContainer container,
            CultureInfo cultureInfo)
        {
            var positionIndicesByTagAnchorId = CreatePositionIndicesByTagAnchorId(document);
            var enrichedTaxonomyMessages = _enrichedTaxonomyMessageResolver.CreateEnrichedTaxonomyMessages(result);
            // Null when there are no assertions, but then nothing is projected, so the null
            // pattern is never formatted.
            var expressionPattern = TryCreatePatternFromDisplayExpression(result);

            return GetAssertionsHavingEquallyOrderedVariables(result).Select(ar =>
            {
                // Only failed assertions of calculation results show fact-less variables as the
                // placeholder, and otherwise GetVariableValue writes the value with an asterisk.
                var missingValuePlaceholder = result.IsFromCalculation && !ar.IsSuccess
                    ? Option<string>.Some(MissingValuePlaceholder)
                    : Option<string>.None();

                return new Validation.Contracts.ValidationResult()
                {
                    Result = GetValidationResultType(result, ar),
                    Category = result.ValidationRuleId,
                    CalculationNodeId = result.CalculationNodeId,
                    AnchorIds = _validationRuleTagAnchorIdsResolvingService.GetTagAnchorIds(document, container, positionIndicesByTagAnchorId, ar),
                    Message = (shouldUseEnrichedTaxonomyMessagesInsteadMessage && !string.IsNullOrEmpty(enrichedTaxonomyMessages) && !result.IsFromCalculation)
                        ? enrichedTaxonomyMessages
                        : _validationMessageResolver.CreateValidationMessage(expressionPattern, ar, missingValuePlaceholder, document, container)
                            .Into(m => RemovePlaceholders(m, document)),
                    EnrichedTaxonomyMessages = shouldUseEnrichedTaxonomyMessagesInsteadMessage ? string.Empty : enrichedTaxonomyMessages,
                    ExpressionWithValues = GetRuleExpressionWithValues(expressionPattern, missingValuePlaceholder, ar.ResolvedVariables, cultureInfo).Into(ewv => RemovePlaceholders(ewv, document)),
                    EvaluationResult = GetEvaluationResult(cultureInfo, ar)
                };
            });
        }

        private static IDictionary<string, int> CreatePositionIndicesByTagAnchorId(IRatDocument document)
        {
            // DPM documents get no positions, so anchor resolution receives an empty map.
            if (document.IsDPMDocument)
            {
                return new Dictionary<string, int>();
            }

            // Maps each anchor bookmark's tag anchor id to its start position, and ToDictionary
            // throws ArgumentException if two anchor bookmarks share an id.
            return ((SubDocument)document.DocumentSegments.GetSingleSegmentContentNew()).Bookmarks.Where(b => b.IsAnchorBookmark()).ToDictionary(b => b.GetTagAnchorId(),
                b => b.Range.Start.ToInt());
        }

        private static string TryCreatePatternFromDisplayExpression(Validation.FormulaLinkbase.Contracts.ValidationResult result)
        {
            if (!result.Assertions.Any())
            {
                return null;
            }

            // Pattern placeholders follow the first assertion's variable order, which is why the
            // other assertions are aligned to it.
            return StringFormatHelper.CreatePattern(ReplaceCommaWithSemicolon(result.DisplayExpression), result.Assertions.First().ResolvedVariables.Select(v => v.VariableName));
        }

        private static string ReplaceCommaWithSemicolon(string expression)
        {
            return NonQuotedExpressionPartsRegex.Replace(expression, m => m.Value.Replace(",", ";"));
        }

        private static IEnumerable<AssertionResult> GetAssertionsHavingEquallyOrderedVariables(Validation.FormulaLinkbase.Contracts.ValidationResult result)
        {
            if (result.Assertions.Count < 2)
            {
                return result.Assertions;
            }

            var firstAssertion = result.Assertions.First();
            // Maps each variable name of the first assertion to its position, and a duplicated
            // name would make ToDictionary throw.
            var variableNamesByIndex = firstAssertion.ResolvedVariables.Select((v, i) => (variableName: v.VariableName, index: i)).ToDictionary(vnwi => vnwi.variableName, vnwi => vnwi.index);

            // The first assertion is kept as is and the rest are cloned with reordered variables,
            // and ToReadOnly makes the clones once.
            return firstAssertion.Yield().Concat(result.Assertions.Skip(1).Select(a => a.Clone(OrderVariablesByIndex(a.ResolvedVariables, variableNamesByIndex)))).ToReadOnly();
        }

        private static IEnumerable<VariableResolutionResult> OrderVariablesByIndex(IEnumerable<VariableResolutionResult> variables, IDictionary<string, int> variableNamesByIndex)
        {
            // Names absent from the first assertion get int.MaxValue, and because OrderBy is
            // stable they go last in their own order. Example: with first order A, B, the list B,
            // C, A becomes A, B, C.
            return variables.Select(v => (v: v, index: variableNamesByIndex.TryGetValue(v.VariableName, out var index) ? index : int.MaxValue)).OrderBy(vwi => vwi.index).Select(vwi => vwi.v);
        }

        private static ValidationResultType GetValidationResultType(Validation.FormulaLinkbase.Contracts.ValidationResult validationResult, AssertionResult assertionResult)
        {
            if (!assertionResult.IsSuccess)
            {
                // Only Warning failures are non-blocking, while Error and any other severity
                // block.
                return validationResult.Severity != Severity.Warning ? ValidationResultType.FailBlocking : ValidationResultType.FailNonBlocking;
            }

            return ValidationResultType.Pass;
        }

        private static string RemovePlaceholders(string expression, IRatDocument document)
        {
            // DPM expressions are returned untouched, placeholders included.
            if (document.IsDPMDocument)
            {
                return expression;
            }

            var expressionWithoutPlaceholders = MissingValuePlaceholderRegex.Replace(expression, m =>
            {
                var endOperator = m.Groups["endOperator"].Value;

                // With a following operator, a plus is dropped and a minus is kept so the next
                // term stays negated, and every other match becomes empty.
                return string.IsNullOrWhiteSpace(endOperator)
                       || endOperator == "+"
                    ? string.Empty
                    : endOperator;
            });

            // A placeholder the pattern cannot take, such as one with no neighbouring operator and
            // no preceding equals sign or start, is left in place and triggers this exception.
            if (expressionWithoutPlaceholders.Contains(MissingValuePlaceholder))
            {
                throw new InvalidOperationException($"Not all placeholders have been removed from the '{expressionWithoutPlaceholders}' expression");
            }

            return expressionWithoutPlaceholders;
        }

        private static string GetRuleExpressionWithValues(string expressionPattern, Option<string> missingValuePlaceholder,
            IEnumerable<VariableResolutionResult> resolvedVariables, CultureInfo cultureInfo)
        {
            // Values are positional, so their order must match the pattern indices taken from the
            // first assertion.
            return string.Format(expressionPattern, resolvedVariables.Select(v => GetVariableValue(v, missingValuePlaceholder, cultureInfo)).ToArray());
        }

        private static string GetVariableValue(VariableResolutionResult variable, Option<string> missingValuePlaceholder, CultureInfo cultureInfo)
        {
            if (!variable.FactIds.Any())
            {
                // When the option holds the placeholder, OrValue returns it, and otherwise the
                // localized value is marked with a trailing asterisk.
                return missingValuePlaceholder.OrValue(() => GetLocalizedValueString(variable, cultureInfo) + "*");
            }

            return GetLocalizedValueString(variable, cultureInfo);
        }

        private static string GetLocalizedValueString(VariableResolutionResult variable, CultureInfo cultureInfo)
        {
            return string.Join(", ", variable.Values.Select(v => AdaptValueStringToCulture(v, cultureInfo)));
        }

        private static string AdaptValueStringToCulture(string value, CultureInfo cultureInfo)
        {
            // Decimal parsing comes before dates, so digits-only text such as 2020 shows as a
            // number, e.g. 2,020.00 under en-US.
            if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number))
            {
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                {
                    // Blank values show as two double quotes so they stay visible in the
                    // expression.
                    return string.IsNullOrWhiteSpace(value) ? "\"\"" : value;
                }

                return GetDateString(cultureInfo, dateTime);
            }

            return GetDecimalString(cultureInfo, number);
        }

        private static string GetDateString(CultureInfo cultureInfo, DateTime value)
        {
            return value.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
        }

        private static string GetEvaluationResult(CultureInfo cultureInfo, AssertionResult assertionResult)
        {
            // Errored assertions show the error resource text instead of a delta.
            if (assertionResult.Result is AssertionResultType.Error)
            {
                return Resources.ErrorEvaluationResult;
            }

            if (!assertionResult.EvaluationDelta.HasValue)
            {
                return string.Empty;
            }

            return GetDecimalString(cultureInfo, assertionResult.EvaluationDelta.Value);
        }

        private static string GetDecimalString(CultureInfo cultureInfo, decimal value)
        {
            // Uses group separators and the culture's default decimal count: en-US gives N2, so
            // 1234.5 becomes 1,234.50.
            return value.ToString($"N{cultureInfo.NumberFormat.NumberDecimalDigits}", cultureInfo);
        }
    }
}
