namespace Validation.FormulaLinkbase.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Common.Extensions;
    using Common.Helpers;

    using SuccincT.Functional;
    using SuccincT.Options;

    using ValidationRules.Models;
    using ValidationRules.Models.Assertions;
    using ValidationRules.Models.Filters;
    using ValidationRules.Models.Filters.BaseFilters;
    using ValidationRules.Models.Variables;

    internal sealed class ValidationRulesParser : IValidationRulesParser
    {
        private readonly Prism.Logging.ILoggerFacade _logger;

        public ValidationRulesParser(Prism.Logging.ILoggerFacade logger)
        {
            this._logger = logger;
        }

        public IEnumerable<global::Validation.FormulaLinkbase.Models.ValidationRule> ParseValidationRules(IEnumerable<ValidationRules.Models.ValidationRule> rules, string languageCode)
        {
            // Choose keeps only the rules that parsed, so a bad rule never stops the others from
            // loading. The sequence is lazy: parsing and error logging happen on enumeration and
            // repeat each time the result is enumerated again.
            return rules.Select(r => this.TryParseValidationRule(r, languageCode)).Choose();
        }

        private Option<global::Validation.FormulaLinkbase.Models.ValidationRule> TryParseValidationRule(ValidationRules.Models.ValidationRule rule, string languageCode)
        {
            try
            {
                return new global::Validation.FormulaLinkbase.Models.ValidationRule(
                    rule.Id,
                    CreateAssertion(rule.Assertion),
                    rule.Severity.ToEnum<global::Validation.FormulaLinkbase.Contracts.Severity>(),
                    CreateMessagesByLanguageCode(rule.Labels, languageCode),
                    CreateMessagesByLanguageCode(rule.Errors, languageCode),
                    rule.DisplayExpression);
            }
            catch (Exception ex)
            {
                // The whole exception, stack trace included, goes into the log along with the rule
                // id, so a skipped rule can be traced back to its stored definition.
                this._logger.Error($"An error occurred when parsing '{rule.Id}' validation rule: {ex}");
                return Option<global::Validation.FormulaLinkbase.Models.ValidationRule>.None();
            }
        }

        private static global::Validation.FormulaLinkbase.Models.Assertions.IAssertion CreateAssertion(AssertionBase assertion)
        {
            var pivotVariable = TryGetPivotVariable(assertion);
            // The pivot is found before any variable is parsed, because it must be kept out of the
            // parsed list. The Select is lazy, so a variable that fails to parse throws only when
            // the assertion enumerates it; an exception raised outside the try in
            // TryParseValidationRule is not caught and the rule is not skipped.
            var variables = GetVariablesForParsing(assertion, pivotVariable).Select(ParseVariable);

            switch (assertion)
            {
                case ValueAssertion valueAssertion:
                    return new global::Validation.FormulaLinkbase.Models.Assertions.ValueAssertion(
                        ValueListHelper.Split(valueAssertion.FilingIndicatorsListString),
                        valueAssertion.Expression,
                        valueAssertion.EvaluationExpression.AsStringOption(),
                        valueAssertion.Precondition.AsStringOption(),
                        variables,
                        ParseFilters(valueAssertion.FilterSet),
                        valueAssertion.CalculationNodeId.AsStringOption().FastMap(Guid.Parse),
                        valueAssertion.ShouldUseImplicitFiltering,
                        valueAssertion.GroupingType.ToEnum<global::Validation.FormulaLinkbase.Models.Assertions.GroupingType>(),
                        pivotVariable.HasValue);
                case ExistenceAssertion existenceAssertion:
                    return new global::Validation.FormulaLinkbase.Models.Assertions.ExistenceAssertion(
                        ValueListHelper.Split(existenceAssertion.FilingIndicatorsListString),
                        existenceAssertion.Expression,
                        variables,
                        ParseFilters(existenceAssertion.FilterSet),
                        existenceAssertion.ShouldUseImplicitFiltering,
                        existenceAssertion.GroupingType.ToEnum<global::Validation.FormulaLinkbase.Models.Assertions.GroupingType>(),
                        pivotVariable.HasValue);
            }

            // Only value and existence assertions are supported; any other assertion type makes
            // the rule fail and be logged.
            throw new ArgumentOutOfRangeException("Unknown '" + assertion.GetType().Name + "' assertion type");
        }

        private static Option<VariableBase> TryGetPivotVariable(AssertionBase assertion)
        {
            // A variable is the pivot only when it is a fact variable whose filter set holds
            // exactly one filter and that filter is a PivotVariableFilter. If more than one
            // variable qualifies, TrySingle yields none, so no pivot is taken and every variable
            // is parsed as usual.
            return assertion.Variables.TrySingle(
                v => v is FactVariable factVariable &&
                         factVariable.FilterSet != null &&
                         factVariable.FilterSet.Filters.TrySingle().Match(out var filter) &&
                         filter is PivotVariableFilter);
        }

        private static IEnumerable<VariableBase> GetVariablesForParsing(AssertionBase assertion, Option<VariableBase> pivotVariable)
        {
            // The pivot variable is removed from the parsed variables; its presence survives only
            // as the final boolean flag passed to the assertion constructors. Except also drops
            // duplicate references, so the result holds each remaining variable once.
            return pivotVariable.Match(out var v) ? assertion.Variables.Except(v.Yield()) : assertion.Variables;
        }

        private static global::Validation.FormulaLinkbase.Models.Variables.VariableBase ParseVariable(VariableBase variable)
        {
            switch (variable)
            {
                case FactVariable factVariable:
                    return new global::Validation.FormulaLinkbase.Models.Variables.FactVariable(
                        factVariable.Name,
                        ParseFilters(factVariable.FilterSet),
                        factVariable.FallbackValue.AsStringOption(),
                        factVariable.IsBindAsSequence);
                case GeneralVariable generalVariable:
                    return new global::Validation.FormulaLinkbase.Models.Variables.GeneralVariable(
                        generalVariable.Name,
                        generalVariable.Expression,
                        generalVariable.IsBindAsSequence);
            }

            throw new ArgumentOutOfRangeException("Unknown '" + variable.GetType().Name + "' variable type");
        }

        private static IEnumerable<Models.Filters.FactFilterBase> ParseFilters(FilterSet filterSet)
        {
            // A missing filter set gives no filters instead of throwing, because variables and
            // assertions may have none.
            return filterSet == null
                       ? Enumerable.Empty<Models.Filters.FactFilterBase>()
                       : ParseFilters(filterSet.Filters);
        }

        private static IEnumerable<Models.Filters.FactFilterBase> ParseFilters(IEnumerable<FilterBase> filters)
        {
            return filters.Select(ParseFilter);
        }

        private static global::Validation.FormulaLinkbase.Models.Filters.FactFilterBase ParseFilter(FilterBase filter)
        {
            switch (filter)
            {
                case ConceptNameFilter conceptNameFilter:
                    return new global::Validation.FormulaLinkbase.Models.Filters.ConceptNameFilter(
                               ValueListHelper.Split(conceptNameFilter.NamesListString),
                               conceptNameFilter.ShouldCoverAspects,
                               conceptNameFilter.IsComplement)
                               {
                                   IsFromCalculation = conceptNameFilter.IsFromCalculation
                               };
                case ExcludeFilter excludeFilter:
                    return new global::Validation.FormulaLinkbase.Models.Filters.ExcludeDimensionsFilter(
                        ValueListHelper.Split(excludeFilter.DimensionsListString),
                        excludeFilter.ShouldCoverAspects);
                case ExplicitFilter explicitFilter:
                    return new Models.Filters.ExplicitDimensionFilter(
                        ParseExplicitDimension(explicitFilter.Dimension, explicitFilter.MembersListString),
                        explicitFilter.IsComplement,
                        explicitFilter.ShouldCoverAspects);
                case ExplicitWithVariableFilter explicitWithVariableFilter:
                    return new Models.Filters.ExplicitDimensionFilterWithVariable(
                        explicitWithVariableFilter.Dimension,
                        explicitWithVariableFilter.Variable,
                        explicitWithVariableFilter.HypercubeRole,
                        explicitWithVariableFilter.Axis,
                        explicitWithVariableFilter.ShouldCoverAspects);
                case TypedWithExpressionFilter typedWithExpressionFilter:
                    return new Models.Filters.TypedDimensionFilterWithTestExpression(
                        typedWithExpressionFilter.Dimension,
                        typedWithExpressionFilter.Expression,
                        ValueListHelper.Split(typedWithExpressionFilter.ReferencedVariablesListString).ToReadOnly(),
                        typedWithExpressionFilter.IsComplement,
                        typedWithExpressionFilter.ShouldCoverAspects);
                // TypedWithExpressionFilter is matched before TypedFilter. If the first derives
                // from the second, moving this case above it would send such filters down the
                // wrong branch; the same caution holds for the other subtype pairs.
                case TypedFilter typedFilter:
                    return new Models.Filters.TypedDimensionFilter(
                        typedFilter.Dimension,
                        typedFilter.IsComplement,
                        typedFilter.ShouldCoverAspects);
                case MatchFilter matchFilter:
                    return new global::Validation.FormulaLinkbase.Models.Filters.MatchDimensionFilter(
                        matchFilter.Variable,
                        matchFilter.Dimension,
                        matchFilter.ShouldMatchAny,
                        matchFilter.ShouldCoverAspects);
                case MatchPeriodFilter matchPeriodFilter:
                    return new Models.Filters.MatchPeriodFilter(
                        matchPeriodFilter.Variable,
                        matchPeriodFilter.ShouldMatchAny,
                        matchPeriodFilter.ShouldCoverAspects);
                case MatchScenarioFilter matchScenarioFilter:
                    return new Models.Filters.MatchScenarioFilter(
                        matchScenarioFilter.Variable,
                        matchScenarioFilter.ShouldMatchAny,
                        matchScenarioFilter.ShouldCoverAspects);
                case GeneralFilter generalFilter:
                    return new global::Validation.FormulaLinkbase.Models.Filters.GeneralFilter(
                        generalFilter.Expression,
                        ValueListHelper.Split(generalFilter.ReferencedVariablesListString).ToReadOnly(),
                        generalFilter.IsComplement);
                case AndFilter andFilter:
                    // Nested And and Or filters are parsed recursively and materialised with
                    // ToReadOnly, so an unknown inner filter throws while the outer filter is
                    // being built.
                    return new global::Validation.FormulaLinkbase.Models.Filters.AndFilter(
                        ParseFilters(andFilter.Filters).ToReadOnly(),
                        andFilter.IsComplement);
                case OrFilter orFilter:
                    return new global::Validation.FormulaLinkbase.Models.Filters.OrFilter(
                        ParseFilters(orFilter.Filters).ToReadOnly(),
                        orFilter.IsComplement);
                case AspectFilter aspectCoverFilter:
                    return new global::Validation.FormulaLinkbase.Models.Filters.AspectCoverFilter(
                        ValueListHelper.Split(aspectCoverFilter.AspectsListString).Select(x => x.ToEnum<Models.Aspect>()),
                        aspectCoverFilter.ShouldCoverAspects);
                case ConceptDataTypeFilter conceptDataTypeFilter:
                    return new Models.Filters.ConceptDataTypeFilter(
                        conceptDataTypeFilter.Type,
                        conceptDataTypeFilter.IsStrict,
                        conceptDataTypeFilter.ShouldCoverAspects,
                        conceptDataTypeFilter.IsComplement);
                case FilingIndicatorsFilter filingIndicatorsFilter:
                    return new Models.Filters.FilingIndicatorsFilter(
                        filingIndicatorsFilter.Name,
                        filingIndicatorsFilter.IsNegative);
                case DimensionAspectFilter dimensionAspectFilter:
                    return new Models.Filters.DimensionAspectCoverFilter(
                        dimensionAspectFilter.Dimension,
                        dimensionAspectFilter.ShouldCoverAspects);
                // Pivot, all-aspect, all-dimension and any-filing-indicator filters carry no
                // settings, so a bare instance is created.
                case PivotVariableFilter _:
                    return new Models.Filters.PivotVariableFilter();
                case AllAspectFilter _:
                    return new Models.Filters.AllAspectCoverFilter();
                case AllDimensionsAspectFilter _:
                    return new Models.Filters.AllDimensionsAspectCoverFilter();
                case PeriodFilter periodFilter:
                    return new Models.Filters.PeriodFilter(
                        periodFilter.Expression,
                        periodFilter.ShouldCoverAspects,
                        periodFilter.IsComplement);
                case AnyFilingIndicatorFilter _:
                    return new Models.Filters.AnyFilingIndicatorFilter();
                case InstantDurationFilter instantDurationFilter:
                    return new Models.Filters.InstantDurationFilter(
                        instantDurationFilter.Variable,
                        instantDurationFilter.IsStartBoundary,
                        instantDurationFilter.ShouldCoverAspects);
                case RcCodeFilter rcCodeFilter:
                    return new Models.Filters.RcCodeFilter(
                        rcCodeFilter.TableCode,
                        ValueListHelper.Split(rcCodeFilter.RowListString),
                        ValueListHelper.Split(rcCodeFilter.ColumnListString),
                        rcCodeFilter.Sheet);
                case SingleMeasureFilter singleMeasureFilter:
                    return new Models.Filters.SingleMeasureFilter(
                        singleMeasureFilter.Measure,
                        singleMeasureFilter.IsComplement,
                        singleMeasureFilter.ShouldCoverAspects);
                case SingleMeasureWithExpressionFilter singleMeasureWithExpressionFilter:
                    return new Models.Filters.SingleMeasureFilterWithTestExpression(
                        singleMeasureWithExpressionFilter.Expression,
                        singleMeasureWithExpressionFilter.ReferencedVariablesListString.Into(ValueListHelper.Split).ToReadOnly(),
                        singleMeasureWithExpressionFilter.IsComplement,
                        singleMeasureWithExpressionFilter.ShouldCoverAspects);
                case GeneralMeasuresFilter generalMeasuresFilter:
                    return new Models.Filters.GeneralMeasuresFilter(
                        generalMeasuresFilter.Expression,
                        generalMeasuresFilter.ReferencedVariablesListString.Into(ValueListHelper.Split).ToReadOnly(),
                        generalMeasuresFilter.IsComplement,
                        generalMeasuresFilter.ShouldCoverAspects);
                case HypercubeFilter hypercubeFilter:
                    return new Models.Filters.HypercubeFilter(
                        hypercubeFilter.Role);
                case ConceptSubstitutionGroupFilter conceptSubstitutionGroupFilter:
                    return new Models.Filters.ConceptSubstitutionGroupFilter(
                        conceptSubstitutionGroupFilter.GroupName,
                        conceptSubstitutionGroupFilter.IsStrict,
                        conceptSubstitutionGroupFilter.ShouldCoverAspects,
                        conceptSubstitutionGroupFilter.IsComplement);
            }

            // An unknown filter type throws here and, through the surrounding conversion, causes
            // the rule that holds it to be skipped.
            throw new ArgumentException("Unknown '" + filter.GetType().Name + "' filter type");
        }

        private static Models.Filters.ExplicitDimensionReference ParseExplicitDimension(string dimension, string membersListString)
        {
            return new Models.Filters.ExplicitDimensionReference(dimension, ValueListHelper.Split(membersListString));
        }

        private static IReadOnlyDictionary<string, string> CreateMessagesByLanguageCode(
            IReadOnlyCollection<RuleAttribute> ruleAttributes,
            string languageCode)
        {
            // With no attributes the result is an empty dictionary rather than null, so callers
            // can always look a language up.
            if (!ruleAttributes.Any())
            {
                return new Dictionary<string, string>();
            }

            // A single attribute with no language is taken as a message in the requested language.
            // For example, one label "Total must match" with a blank language becomes {
            // languageCode: "Total must match" }.
            if (ruleAttributes.TrySingle().Match(out var message) && string.IsNullOrWhiteSpace(message.Language))
            {
                return new Dictionary<string, string> { { languageCode, message.Value } };
            }

            // With several attributes, each is keyed by its own language. ToDictionary throws on a
            // duplicate or null language, which makes the whole rule fail to convert.
            return ruleAttributes.ToDictionary(ra => ra.Language, ra => ra.Value);
        }
    }
}
