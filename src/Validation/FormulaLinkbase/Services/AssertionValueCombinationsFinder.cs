/*
 * Builds the sets of variable bindings that an assertion is evaluated against. For fact variables,
 * the candidate facts come from the tables of the assertion's filing indicators that the document
 * has, or from all document facts when it has none of them. A chain of filters then narrows those
 * facts into one FactSet per variable, and the sets are handed to one of two combination
 * strategies. For general variables, each variable's expression is evaluated against every
 * document fact. The resulting value lists are then zipped index by index into combinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

using Data;
using DynamicExpresso;
using MoreLinq;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Assertions;
using Validation.FormulaLinkbase.Models.Filters;
using Validation.FormulaLinkbase.Models.Values;
using Validation.FormulaLinkbase.Models.Variables;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;

using SuccincT.Functional;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class AssertionValueCombinationsFinder
    {
        /// <summary>
        /// An empty FactSet ends the search at once unless its variable has a fallback value.
        /// Otherwise the strategy depends on whether every set reports itself fully resolved: if
        /// even one set does not, the late-resolved strategy is used.
        /// </summary>
        public IEnumerable<AssertionValuesCombination> FindCombinationsForAssertionBasedOnFactVariables(IAssertion assertion,
                                                                                                        FactFilteringContext context)
        {
            // Into passes the fact sequence to MaterializeFactsIfNeeded, so every variable below
            // filters the same sequence.
            var facts = GetFactsForAssertion(assertion, context)
                        .Into(f => MaterializeFactsIfNeeded(assertion, f));
            var sets = assertion.FactVariables.Select(v => ResolveFactsForVariable(v, assertion, facts, context))
                                .ToReadOnly();

            if (sets.Any(s => s.IsEmpty && !s.Variable.FallbackValue.HasValue))
            {
                return Enumerable.Empty<AssertionValuesCombination>();
            }
            
            return sets.All(s => s.IsFullyResolved)
                ? new FullyResolvedSetsCombinationFindStrategy().FindCombinations(sets, context, assertion)
                : new LateResolvedSetsCombinationFindStrategy().FindCombinations(sets, context, assertion);
        }

        public IEnumerable<AssertionValuesCombination> FindCombinationsForAssertionBasedOnGeneralVariables(IAssertion assertion,
                                                                                                            FactFilteringContext context)
        {
            // Each general variable yields its own list of (name, value) pairs in declaration
            // order, and CreateCombinations needs these lists to line up by index.
            return assertion.Variables.OfType<GeneralVariable>()
                            .Select(gv => GetValuesForGeneralVariable(gv, context))
                            .Into(vs => CreateCombinations(vs.ToReadOnly()));

        }

        private static IEnumerable<IXbrlFact> GetFactsForAssertion(IAssertion assertion,
                                                                   FactFilteringContext context)
        {
            var filingIndicatorFacts = GetFilingIndicatorFacts(assertion, context).ToReadOnly();
            // When the document holds none of the assertion's filing indicators, the whole
            // document is used, and only a value assertion marked IsFromCalculation passes true to
            // GetFacts. Otherwise only facts reported in the tables named by each found indicator
            // are used.
            if (!filingIndicatorFacts.Any())
            {
                return context.Document.GetFacts(assertion is ValueAssertion { IsFromCalculation: true });
            }
            
            return filingIndicatorFacts.SelectMany(fi => context.Document.GetReportedFacts(fi.GetTableCodes()));
        }

        private static IEnumerable<IXbrlFact> MaterializeFactsIfNeeded(IAssertion assertion,
                                                                       IEnumerable<IXbrlFact> facts)
        {
            // Each fact variable enumerates these facts again, so with two or more variables the
            // sequence is turned into a list once rather than rerunning the document query per
            // variable. A single variable reads the lazy sequence only once.
            return assertion.FactVariables.Count <= 1
                ? facts
                : facts.AsList();
        }

        private static IEnumerable<FilingIndicatorFact> GetFilingIndicatorFacts(IAssertion assertion,
                                                                                FactFilteringContext context)
        {
            // Choose keeps only the indicators that the document lookup found and drops the rest.
            return assertion.FilingIndicators.Select(fi => context.Document.FindFilingIndicator(fi)).Choose();
        }

        private static FactSet ResolveFactsForVariable(FactVariable variable,
                                                       IAssertion assertion,
                                                       IEnumerable<IXbrlFact> facts,
                                                       FactFilteringContext context)
        {
            // A new covering context per variable is passed to every one of its filters and then
            // stored in its FactSet, so variables never share covered aspects.
            var variableAspectCoveringContext = new AspectCoveringContext();
            var variableFacts = FilterDocumentFacts(facts,
                                                    GetAllFiltersForVariable(variable, assertion),
                                                    variableAspectCoveringContext,
                                                    context);
            return new FactSet(variable,
                               variableAspectCoveringContext,
                               variableFacts);
        }

        private static IEnumerable<FactFilterBase> GetAllFiltersForVariable(FactVariable variable, IAssertion assertion)
        {
            return GetAllFiltersWithConceptNameFirstIfExists(variable, assertion);
        }

        private static IEnumerable<FactFilterBase> GetAllFiltersWithConceptNameFirstIfExists(FactVariable variable, IAssertion assertion)
        {
            var filters = assertion.GroupFilters.Concat(variable.GetDeterminedFilters()).ToReadOnly();
            
            // Concept name filters run ahead of all others, and the rest keep their order, group
            // filters first and then the variable's own. For example, [period, concept, dimension]
            // runs as [concept, period, dimension].
            return filters.OfType<ConceptNameFilter>().Concat(filters.Where(x => !(x is ConceptNameFilter)));
        }

        private static IReadOnlyCollection<IXbrlFact> FilterDocumentFacts(IEnumerable<IXbrlFact> facts,
                                                                          IEnumerable<FactFilterBase> filters,
                                                                          AspectCoveringContext variableAspectCoveringContext,
                                                                          FactFilteringContext context)
        {
            // Each filter receives the previous filter's output, starting from the assertion's
            // facts. With no filters the facts pass through unchanged, and ToReadOnly forces the
            // chain to run once here.
            return filters.Aggregate(facts, (f, filter) => filter.Filter(f, variableAspectCoveringContext, context))
                          .ToReadOnly();
        }

        private static IReadOnlyList<(string variableName, FactValueBase variableValue)> GetValuesForGeneralVariable(
            GeneralVariable variable,
            FactFilteringContext context)
        {
            // With sequence binding, all values go into one FactValueSet, so the variable has a
            // single entry. Otherwise each value is its own entry, and one combination is made per
            // entry.
            var factValues = variable.ShouldBindFactsAsSequence ? new[] { new FactValueSet(GetFactValuesForGeneralVariable(variable.Expression, context)) } : GetFactValuesForGeneralVariable(variable.Expression, context);

            return factValues.Select(fv => (variable.Name, fv)).ToList();
        }

        private static IEnumerable<FactValueBase> GetFactValuesForGeneralVariable(string expression, FactFilteringContext context)
        {
            var evaluator = new ExpressionEvaluator.ExpressionEvaluator();

            // The expression is parsed once, with the context's parameters plus a "value"
            // parameter typed as IXbrlFact, and the parsed lambda is reused for every fact.
            var parsedExpression = PreParseExpression(evaluator, expression, context);

            foreach (var fact in context.Document.GetFacts())
            {
                // Each evaluation binds "value" to the current fact. A null result means the fact
                // yields nothing for this variable, and the fact is skipped.
                var value = evaluator.EvaluateWithUnknownResultType(parsedExpression, GetParametersWithValues(context, fact));
                if (value != null)
                {
                    yield return CreateFactValueBase(value, fact);
                }
            }
        }

        private static Lambda PreParseExpression(ExpressionEvaluator.ExpressionEvaluator evaluator, string expression, FactFilteringContext context)
        {
            return evaluator.ParseExpression(expression, GetParametersWithTypes(context, typeof(IXbrlFact)));
        }

        private static IEnumerable<(string parameterName, Type parameterType)> GetParametersWithTypes(FactFilteringContext context,
                                                                                                      Type typeOfCurrentValueVariable)
        {
            return context.GetParametersWithTypes().Concat(("value", typeOfCurrentValueVariable));
        }
        
        private static IEnumerable<(string parameterName, object parameterValue)> GetParametersWithValues(FactFilteringContext context,
                                                                                                                        object valueOfCurrentValueVariable)
        {
            return context.GetParametersWithValues().Concat(("value", valueOfCurrentValueVariable));
        }

        private static FactValueBase CreateFactValueBase(object value, IXbrlFact fact)
        {
            // Maps the result by its runtime type and tags it with the source fact's id. An
            // existing FactValueBase passes through as it is, and types not listed, such as int or
            // double, become ObjectValue.
            switch (value)
            {
                case FactValueBase factValueBase:
                    return factValueBase;
                case bool boolValue:
                    return new BooleanValue(boolValue, fact.Id);
                case DateTime dateTimeValue:
                    return new DateValue(dateTimeValue, fact.Id);
                case decimal decimalValue:
                    return new NumericValue(decimalValue, fact.Id);
                case string stringValue:
                    return new StringValue(stringValue, fact.Id);
                default:
                    return new ObjectValue(value, fact.Id);
            }
        }

        private static IEnumerable<AssertionValuesCombination> CreateCombinations(
            IReadOnlyCollection<IReadOnlyList<(string variableName, FactValueBase variableValue)>> valuesForVariables)
        {
            var sequenceCounts = valuesForVariables.Select(vs => vs.Count).Distinct().ToReadOnly();
            // A variable with no values leaves nothing to test, as with fact variables, so counts
            // {0} or {0,1} give no combinations.
            if (sequenceCounts.Contains(0))
            {
                yield break;
            }

            // Allowed are one shared length, or two lengths where one of them is 1. For example,
            // counts {3} or {3,1} pass, while {2,3} throws.
            if (sequenceCounts.Count != 1 && (sequenceCounts.Count != 2 || !sequenceCounts.Contains(1)))
            {
                throw new InvalidOperationException("Sequences have different lengths");
            }

            // With counts {3,1}, this gives three combinations.
            var maximumSequenceLength = sequenceCounts.Max();

            for (var i = 0; i < maximumSequenceLength; i++)
            {
                yield return new AssertionValuesCombination(GetCombinationValues(valuesForVariables, i));
            }
        }

        private static IEnumerable<(string variableName, FactValueBase variableValue)> GetCombinationValues(
            IEnumerable<IReadOnlyList<(string variableName, FactValueBase variableValue)>> valuesForVariables,
            int index)
        {
            // An index past a list's end falls back to that list's first element. After the length
            // check this happens only for single-value lists, so a one-value variable repeats in
            // every combination.
            return valuesForVariables.Select(vs => vs[index >= vs.Count ? 0 : index]);

        }
    }
}
