/*
 * Builds the combinations of fact values that an assertion's fact variables can be bound to, in
 * two passes. The first pass takes a cartesian product across the fact sets in order. Each
 * variable is resolved against a context that already holds the variables before it, so a later
 * set's facts can be filtered by earlier bindings. If some facts were never bound, a second pass
 * over only those leftover facts also offers each variable's fallback value. The joined result is
 * then pruned of combinations whose fallback a real fact can replace.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using SuccincT.Functional;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Assertions;
using Validation.FormulaLinkbase.Models.Values;
using Validation.FormulaLinkbase.Models.Variables;

namespace Validation.FormulaLinkbase.Services
{

    internal sealed class LateResolvedSetsCombinationFindStrategy
    {

        public IEnumerable<AssertionValuesCombination> FindCombinations(IReadOnlyCollection<FactSet> factSets,
                                                                        FactFilteringContext context, IAssertion assertion)
        {
            var allVariableNames = assertion.FactVariables.Select(v => v.Name).ToReadOnly();
            // Materialized here so the first pass has fully run before the leftover facts are
            // worked out from the context's record of fact ids bound at least once.
            var combinationsWithoutFallback = GetCombinations(assertion, factSets, context, allVariableNames, false).ToReadOnly();
            var unusedFactSets = factSets.Select(x => x.GetUnusedFacts(context.FactIdsResolvedForVariableAtLeastOnce)).ToReadOnly();

            // When no fact is left over, no fallback pass runs. Otherwise the fallback pass's
            // combinations are appended to the first pass's, and the whole list is pruned.
            return WereAllFactsUsed(unusedFactSets)
                           ? combinationsWithoutFallback
                           : combinationsWithoutFallback.Concat(GetCombinations(assertion, unusedFactSets, context,
                                                                                allVariableNames,
                                                                                true))
                                                           .ToReadOnly()
                                                           .Into(RemoveCombinationsWhenExistSimilarCombinationWithFactAtPlaceOfFallback);
        }


        /// <summary>
        /// Expands the fact sets into resolved contexts and turns each one into a combination of
        /// the named variables' values. Combinations made only of fallbacks are dropped unless the
        /// assertion asks for fallback expressions to be evaluated.
        /// </summary>
        private static IEnumerable<AssertionValuesCombination> GetCombinations(IAssertion assertion, IEnumerable<FactSet> factSets,
                                                                               FactFilteringContext context,
                                                                               IReadOnlyCollection<string> variableNames,
                                                                               bool shouldAddFallbacks) =>
            GetCombinationsOfResolvedValuesForVariables(assertion, factSets, context, shouldAddFallbacks)
                .Select(x => new AssertionValuesCombination(x.GetValuesForResolvedVariables(variableNames)))
                .Where(c => DoesContainAnyNonFallbackValueMatches(c, assertion.ShouldEvaluateFallbackValuesExpressions));


        /// <summary>
        /// Aggregate starts from the single incoming context and replaces the set of partial
        /// contexts at each fact set. For example, sets yielding 2 and 3 values give 1, then 2,
        /// then 6 contexts. A set that yields no values for a context contributes nothing for it,
        /// so a set that is empty everywhere empties the whole result.
        /// </summary>
        private static IEnumerable<FactFilteringContext> GetCombinationsOfResolvedValuesForVariables(IAssertion assertion,
                                                                                                     IEnumerable<FactSet> factSets,
                                                                                                     FactFilteringContext context, bool shouldAddFallbacks) =>
            factSets.Aggregate(context.Yield(),
                               (valueCombinationsOfAlreadyResolvedVariables, factSet) =>
                                   ResolveValuesForVariableAndCombineWithAlreadyResolvedCombinations(factSet,
                                                                                                    valueCombinationsOfAlreadyResolvedVariables,
                                                                                                    assertion, shouldAddFallbacks));

        /// <summary>
        /// For each partial context, gets the variable's values under that context and produces one
        /// context per value, with the set's variable bound to it.
        /// </summary>
        private static IEnumerable<FactFilteringContext>
            ResolveValuesForVariableAndCombineWithAlreadyResolvedCombinations(FactSet factSet,
                                                                              IEnumerable<FactFilteringContext>
                                                                                  valueCombinationsOfAlreadyResolvedVariables,
                                                                              IAssertion assertion, bool shouldAddFallbacks) =>
            valueCombinationsOfAlreadyResolvedVariables.SelectMany(combinationContext => GetValuesForVariable(factSet, combinationContext,
                                                                                                                assertion, shouldAddFallbacks)
                                                                       .Select(value =>
                                                                                   combinationContext
                                                                                       .CopyWithResolvedVariable(factSet.Variable,
                                                                                                                 value)));


        /// <summary>
        /// Facts are picked from the set using the current context. They are then turned into
        /// values for the variable under the context's aspect-covering context, with implicit
        /// filtering applied as the assertion specifies.
        /// </summary>
        private static IEnumerable<FactValueBase> GetValuesForVariable(FactSet factSet, FactFilteringContext context,
                                                                       IAssertion assertion, bool shouldAddFallbacks)
        {
            var facts = factSet.GetFacts(context, assertion.ShouldUseImplicitFiltering);
            var valuesForFacts = context.GetValuesForFacts(factSet.Variable, context.AssertionAspectCoveringContext, facts,
                                                           assertion.ShouldUseImplicitFiltering);

            // The fallback is appended only in the fallback pass, and only when the set yielded at
            // least one fact, so an empty set still yields no values.
            return shouldAddFallbacks && facts.Any() ? valuesForFacts.Concat(GetFallbackValueIfSpecified(factSet.Variable)) : valuesForFacts;
        }


        /// <summary>
        /// Yields one fallback value carrying the variable's sequence-binding flag when the
        /// variable has a fallback, and nothing otherwise.
        /// </summary>
        private static IEnumerable<FactValueBase> GetFallbackValueIfSpecified(FactVariable variable) =>
            variable.FallbackValue.MatchResult(fv => new FallbackValue(fv, variable.ShouldBindFactsAsSequence).Yield(), Enumerable.Empty<FactValueBase>);


        private static bool WereAllFactsUsed(IEnumerable<FactSet> unusedFactSets) => unusedFactSets.All(x => x.IsEmpty);
        
        /// <summary>
        /// Keeps a combination when fallback expressions are to be evaluated or when at least one
        /// value is not a fallback. An empty combination counts as all fallbacks, so it is dropped
        /// unless the flag is set.
        /// </summary>
        private static bool DoesContainAnyNonFallbackValueMatches(AssertionValuesCombination valuesCombination, bool shouldEvaluateFallbackValuesExpressions) =>
            shouldEvaluateFallbackValuesExpressions || !valuesCombination.Values.All(v => v.Item2 is FallbackValue);


        /// <summary>
        /// Walks the original list lazily while shrinking a working copy. Each combination is
        /// compared with the others still in the copy; if one of them can stand in for it, it is
        /// removed from the copy instead of being yielded. Since removed ones no longer count, of
        /// two combinations bound to identical facts the first is dropped and the second is kept.
        /// </summary>
        private static IEnumerable<AssertionValuesCombination>
            RemoveCombinationsWhenExistSimilarCombinationWithFactAtPlaceOfFallback(IReadOnlyCollection<AssertionValuesCombination>
                                                                                       allCombinations)
        {
            var validCombinations = allCombinations.ToList();


            foreach (var combination in allCombinations)
            {
                if (DoesExistSimilarCombinationWithFactAtPlaceOfFallback(combination,
                                                                         validCombinations.Except(combination.Yield())))
                {
                    validCombinations.Remove(combination);
                }
                else
                {
                    yield return combination;
                }
            }
        }


        private static bool DoesExistSimilarCombinationWithFactAtPlaceOfFallback(AssertionValuesCombination combination,
                                                                                 IEnumerable<AssertionValuesCombination>
                                                                                     allCombinations) =>
            allCombinations.Any(possibleReplacement => IsSimilarWithFactAtPlaceOfFallback(combination, possibleReplacement));


        /// <summary>
        /// Pairs values by position. The candidate stands in when every pair is either a fallback
        /// against a real value, or two values involving the same fact ids in the same order. For
        /// example, (fallback, fact 7) is replaced by (fact 3, fact 7).
        /// </summary>
        private static bool IsSimilarWithFactAtPlaceOfFallback(AssertionValuesCombination combination, AssertionValuesCombination possibleReplacement) =>
            combination.Values
                       .Zip(possibleReplacement.Values, CanVariableBeReplaced)
                       .All(r => r);


        private static bool CanVariableBeReplaced((string, FactValueBase) variable, (string, FactValueBase) otherVariable) =>
            IsFirstFallbackAndSecondNot(variable, otherVariable) || AreBothVariablesResolvedToSameFacts(variable, otherVariable);

        private static bool IsFirstFallbackAndSecondNot((string, FactValueBase) variable, (string, FactValueBase) otherVariable) =>
            variable.Item2 is FallbackValue && !(otherVariable.Item2 is FallbackValue);


        private static bool AreBothVariablesResolvedToSameFacts((string, FactValueBase) variable, (string, FactValueBase) otherVariable) =>
            variable.Item2.GetInvolvedFactIds().SequenceEqual(otherVariable.Item2.GetInvolvedFactIds());
    }
}
