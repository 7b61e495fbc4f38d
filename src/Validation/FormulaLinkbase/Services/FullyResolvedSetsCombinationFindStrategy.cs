/*
 * Builds the combinations of variable values that an assertion is evaluated against, from fact
 * sets already resolved per variable. FindCombinations chooses between two paths. Without implicit
 * filtering, it takes either a Cartesian product or a zip of each variable's values. With implicit
 * filtering, it first groups facts by a hash of the aspects the assertion leaves uncovered, then
 * takes Cartesian products inside each group. Variables with no facts in a combination contribute
 * their fallback values, if specified. Combinations made only of fallback values are dropped
 * unless the assertion asks to evaluate fallback expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Assertions;
using Validation.FormulaLinkbase.Models.Values;
using Validation.FormulaLinkbase.Models.Variables;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class FullyResolvedSetsCombinationFindStrategy
    {
        /// <summary>
        /// The assertion's ShouldUseImplicitFiltering flag selects the path. GroupingType only
        /// matters when implicit filtering is off.
        /// </summary>
        public IEnumerable<AssertionValuesCombination> FindCombinations(
            IReadOnlyCollection<FactSet> factSets,
            FactFilteringContext context,
            IAssertion assertion)
        {
            if (!assertion.ShouldUseImplicitFiltering)
            {
                return FindCombinationsWithoutImplicitFiltering(
                    factSets, context, assertion.GroupingType, assertion.ShouldEvaluateFallbackValuesExpressions);
            }

            return FindCombinationsWithImplicitFiltering(factSets, context, assertion.ShouldEvaluateFallbackValuesExpressions);
        }

        private static IEnumerable<AssertionValuesCombination> FindCombinationsWithImplicitFiltering(
            IReadOnlyCollection<FactSet> factSets, FactFilteringContext context, bool shouldEvaluateFallbackValuesExpressions)
        {
            // Materialised with ToList because the groups are enumerated again below, once for the
            // emptiness check and once per SelectMany.
            var implicitlySimilarFactGroups = GroupFactsBySameAssertionUncoveredAspects(factSets, context).ToList();
            if (!implicitlySimilarFactGroups.Any())
            {
                // With no facts at all, an empty fact list is passed, so every variable counts as
                // unused and only its fallback values can form combinations.
                return GetAssertionCombinationsAsCartesianProductForVariableFacts(
                    Enumerable.Empty<(IXbrlFact f, FactVariable fv)>(), factSets, context, shouldEvaluateFallbackValuesExpressions);
            }

            // Variables sharing an AspectCoveringContext have to be matched on their own uncovered
            // aspects. This is only needed when the contexts are neither all equal nor all
            // distinct.
            if (ShouldGroupVariablesBySameUncoveredAspects(factSets))
            {
                // Both dictionaries are keyed by FactVariable, so ToDictionary throws if two fact
                // sets share a variable.
                var uncoveredAspectContainersByVariable = GetUncoveredAspectContainersByVariable(factSets);
                var aspectCoveringContextsByVariable = GetAspectCoveringContextsByVariable(factSets);
                return implicitlySimilarFactGroups
                    .SelectMany(
                        implicitlySimilarFacts => GetAssertionCombinationsAsCartesianProductForVariableFacts(
                            implicitlySimilarFacts, factSets, context,
                            uncoveredAspectContainersByVariable, aspectCoveringContextsByVariable,
                            shouldEvaluateFallbackValuesExpressions));
            }

            return implicitlySimilarFactGroups
                .SelectMany(
                    implicitlySimilarFacts => GetAssertionCombinationsAsCartesianProductForVariableFacts(
                        implicitlySimilarFacts, factSets, context, shouldEvaluateFallbackValuesExpressions));
        }

        /// <summary>
        /// Each returned group holds facts whose uncovered aspects hash equally; these facts are
        /// treated as implicitly matching one another.
        /// </summary>
        private static IEnumerable<IEnumerable<(IXbrlFact Fact, FactVariable Variable)>> GroupFactsBySameAssertionUncoveredAspects(
            IReadOnlyCollection<FactSet> factSets, FactFilteringContext context)
        {
            var allFacts = factSets.SelectMany(fs => fs.GetFacts().Select(f => (f, fs.Variable))).ToReadOnly();
            // A single fully resolved set not bound as a sequence cannot clash with another
            // variable, so each fact simply becomes its own group.
            if (CanGroupingBySameAssertionUncoveredAspectsBeAbandoned(factSets))
            {
                return allFacts.Select(f => f.Yield());
            }

            // Dimensions are gathered from every fact's scenario content, repeats included, so the
            // uncovered container spans all facts of the assertion.
            var dimensions = allFacts.SelectMany(fwv => GetDimensions(fwv.Item1));
            var uncoveredAspectContainer = GetUncoveredAspectContainer(context.AssertionAspectCoveringContext, dimensions);
            return allFacts.GroupBy(fwv => AspectHash.GetUncoveredAspectsHash(fwv, context, uncoveredAspectContainer));
        }

        private static bool CanGroupingBySameAssertionUncoveredAspectsBeAbandoned(
            IReadOnlyCollection<FactSet> factSets)
        {
            // Zero or several fact sets always need hash grouping.
            if (factSets.Count != 1)
                return false;

            FactSet singleFactSet = factSets.Single();
            return singleFactSet.IsFullyResolved
                && !singleFactSet.Variable.ShouldBindFactsAsSequence;
        }

        private static IEnumerable<string> GetDimensions(IXbrlFact fact)
        {
            // Yields one dimension name per scenario member, so a fact with two dimension members
            // yields two names.
            return fact.ScenarioContent.Select(dm => dm.Dimension);
        }

        private static UncoveredAspectContainer GetUncoveredAspectContainer(AspectCoveringContext aspectCoveringContext, IEnumerable<string> dimensions)
        {
            // Combines the covering context's uncovered dimensions, restricted to the given
            // dimension names, with its other uncovered aspects.
            return new UncoveredAspectContainer(
                aspectCoveringContext.GetUncoveredDimensions(dimensions),
                aspectCoveringContext.GetUncoveredAspects());
        }

        private static bool ShouldGroupVariablesBySameUncoveredAspects(IReadOnlyCollection<FactSet> factSets)
        {
            var groupsByCovering = factSets.GroupBy(fs => fs.AspectCoveringContext).ToReadOnly();
            // Example: three fact sets with covering contexts A, A, B form two groups, which is
            // neither 1 nor 3, so this returns true. Contexts A, A, A (one group) or A, B, C
            // (three groups) return false.
            return groupsByCovering.Count != 1 && groupsByCovering.Count != factSets.Count;
        }

        private static IReadOnlyDictionary<FactVariable, UncoveredAspectContainer> GetUncoveredAspectContainersByVariable(IEnumerable<FactSet> factSets)
        {
            // Unlike the assertion-wide container, each variable's container uses only its own
            // facts' dimensions and its own covering context.
            return factSets.ToDictionary(
               fs => fs.Variable,
               fs => GetUncoveredAspectContainer(fs.AspectCoveringContext, fs.GetFacts().SelectMany(GetDimensions)));
        }

        private static IReadOnlyDictionary<FactVariable, AspectCoveringContext> GetAspectCoveringContextsByVariable(IEnumerable<FactSet> factSets)
        {
            return factSets.ToDictionary(fs => fs.Variable, fs => fs.AspectCoveringContext);
        }

        private static IEnumerable<AssertionValuesCombination> GetAssertionCombinationsAsCartesianProductForVariableFacts(
            IEnumerable<(IXbrlFact Fact, FactVariable Variable)> implicitlySimilarFacts, IEnumerable<FactSet> factSets,
            FactFilteringContext context,
            IReadOnlyDictionary<FactVariable, UncoveredAspectContainer> uncoveredAspectContainersByVariable,
            IReadOnlyDictionary<FactVariable, AspectCoveringContext> aspectCoveringContextsByVariable, bool shouldEvaluateFallbackValuesExpressions)
        {
            var similarFacts = implicitlySimilarFacts.ToReadOnly();
            // Facts are re-hashed with each variable's own container. Each resulting subgroup
            // becomes partial combinations via a per-variable Cartesian product.
            return similarFacts
                .GroupBy(fwv => AspectHash.GetUncoveredAspectsHash(fwv, context, uncoveredAspectContainersByVariable[fwv.Variable]))
                .SelectMany(g => GetValuesForVariableGroupsAsCartesianProductForVariableFacts(g, context, aspectCoveringContextsByVariable))
                .GroupBy(g => string.Concat(g
                    .Select(vwv => vwv.Item1)
                    .OrderBy(vn => vn, StringComparer.Ordinal)))
                .Select(g => g.AsEnumerable())
                .Concat(GetFallbacksForUnusedVariables(similarFacts, factSets, context))
                .CartesianProduct()
                .Select(values => new AssertionValuesCombination(values))
                .Where(c => DoesContainAnyNonFallbackValues(c, shouldEvaluateFallbackValuesExpressions));
        }

        private static IEnumerable<IEnumerable<(string, FactValueBase)>> GetValuesForVariableGroupsAsCartesianProductForVariableFacts(
            IEnumerable<(IXbrlFact Fact, FactVariable Variable)> implicitlySimilarFacts, FactFilteringContext context,
            IReadOnlyDictionary<FactVariable, AspectCoveringContext> aspectCoveringContextsByVariable)
        {
            // Each variable's values come from its own covering context rather than the
            // assertion's. The product then picks one value per variable in the subgroup.
            return implicitlySimilarFacts.GroupBy(fwv => fwv.Variable)
                .Select(g =>
                    context.GetValuesForFacts(g.Key, aspectCoveringContextsByVariable[g.Key], g.Select(x => x.Fact).ToReadOnly(), true)
                        .Select(fv => (g.Key.Name, fv)))
                .CartesianProduct();
        }

        private static IEnumerable<IEnumerable<IEnumerable<(string, FactValueBase)>>> GetFallbacksForUnusedVariables(
            IEnumerable<(IXbrlFact Fact, FactVariable Variable)> implicitlySimilarFacts, IEnumerable<FactSet> factSets,
            FactFilteringContext context)
        {
            // Only variables that have facts in this group count as used. Every other fact set is
            // treated as unused.
            var usedVariables = implicitlySimilarFacts
                .Select(fwv => fwv.Variable.Name)
                .Distinct(StringComparer.Ordinal);
            return GetFallbacksForUnusedVariables(factSets, context, usedVariables)
                .Select(f => !f.Any() ? Enumerable.Empty<IEnumerable<(string, FactValueBase)>>() : f.Yield());
        }

        /// <summary>
        /// Used when per-variable grouping is not needed. Every variable with facts is resolved
        /// against the assertion's covering context, giving one slot per such variable plus one per
        /// unused variable's fallback list.
        /// </summary>
        private static IEnumerable<AssertionValuesCombination> GetAssertionCombinationsAsCartesianProductForVariableFacts(
            IEnumerable<(IXbrlFact Fact, FactVariable Variable)> implicitlySimilarFacts, IEnumerable<FactSet> factSets,
            FactFilteringContext context, bool shouldEvaluateFallbackValuesExpressions)
        {
            // Materialised because the groups are read twice: once for values and once for the
            // used-variable names.
            var factsByVariable = implicitlySimilarFacts.GroupBy(fwv => fwv.Variable).ToReadOnly();
            return GetCartesianProductAsAssertions(
                factsByVariable
                    .Select(g =>
                        context.GetValuesForFacts(g.Key, context.AssertionAspectCoveringContext, g.Select(x => x.Fact).ToReadOnly(), true)
                            .Select(fv => (g.Key.Name, fv)))
                    .Concat(GetFallbacksForUnusedVariables(factSets, context, factsByVariable.Select(g => g.Key.Name))),
                shouldEvaluateFallbackValuesExpressions);
        }

        private static IEnumerable<AssertionValuesCombination> FindCombinationsWithoutImplicitFiltering(
            IReadOnlyCollection<FactSet> factSets, FactFilteringContext context, GroupingType groupingType, bool shouldEvaluateFallbackValuesExpressions)
        {
            switch (groupingType)
            {
                case GroupingType.CartesianProduct:
                    return GetAssertionCombinationsAsCartesianProductForVariableFacts(factSets, context, shouldEvaluateFallbackValuesExpressions);
                case GroupingType.Zip:
                    return GetAssertionCombinationsAsZipForVariableFacts(factSets, context, shouldEvaluateFallbackValuesExpressions);
                default:
                    // Any GroupingType value other than the two handled cases throws instead of
                    // returning an empty result.
                    throw new ArgumentOutOfRangeException($"Unknown '{groupingType}' grouping type");
            }
        }

        private static IEnumerable<AssertionValuesCombination> GetAssertionCombinationsAsCartesianProductForVariableFacts(
            IReadOnlyCollection<FactSet> factSets, FactFilteringContext context, bool shouldEvaluateFallbackValuesExpressions)
        {
            return factSets
                .Select(fs => context.GetValuesForFacts(fs.Variable, context.AssertionAspectCoveringContext, fs.GetFacts(), false)
                    .Select(fv => (fs.Variable.Name, fv)))
                .Concat(GetFallbacksForUnusedVariables(factSets, context, factSets.Select(fs => fs.Variable.Name)))
                .CartesianProduct()
                .Select(values => new AssertionValuesCombination(values))
                .Where(c => DoesContainAnyNonFallbackValues(c, shouldEvaluateFallbackValuesExpressions));
        }

        /// <summary>
        /// Each unused variable yields one collection, which is empty when the context reports no
        /// fallback value for it.
        /// </summary>
        private static IEnumerable<IReadOnlyCollection<(string, FactValueBase)>> GetFallbacksForUnusedVariables(
             IEnumerable<FactSet> factSets, FactFilteringContext context, IEnumerable<string> usedVariables)
        {
            return GetUnusedVariables(factSets, usedVariables)
                .Select(fs => context.GetFallbackValueIfSpecified(fs.Variable).Select(fv => (fs.Variable.Name, fv)).ToReadOnly());
        }

        private static IEnumerable<FactSet> GetUnusedVariables(
            IEnumerable<FactSet> factSets, IEnumerable<string> usedVariableNames)
        {
            // Matching is by variable name with ordinal comparison, not by FactVariable identity.
            var usedVariables = new HashSet<string>(usedVariableNames, StringComparer.Ordinal);
            return factSets.Where(fs => !usedVariables.Contains(fs.Variable.Name));
        }

        private static IEnumerable<AssertionValuesCombination> GetCartesianProductAsAssertions(IEnumerable<IEnumerable<(string, FactValueBase)>> valuesForVariables, bool shouldEvaluateFallbackValuesExpressions)
        {
            return valuesForVariables.CartesianProduct().Select(values => new AssertionValuesCombination(values))
                .Where(c => DoesContainAnyNonFallbackValues(c, shouldEvaluateFallbackValuesExpressions));
        }

        private static bool DoesContainAnyNonFallbackValues(AssertionValuesCombination valuesCombination, bool shouldEvaluateFallbackValuesExpressions)
        {
            // Example: {a: FallbackValue, b: fact value} is kept, and {a: FallbackValue, b:
            // FallbackValue} is kept only when the flag is true. An empty combination also counts
            // as all-fallback, because All returns true on empty input.
            return shouldEvaluateFallbackValuesExpressions || !valuesCombination.Values.All(v => v.Item2 is FallbackValue);
        }

        private static IEnumerable<AssertionValuesCombination> GetAssertionCombinationsAsZipForVariableFacts(
            IEnumerable<FactSet> factSets, FactFilteringContext context, bool shouldEvaluateFallbackValuesExpressions)
        {
            // Each variable's values are computed locally instead of through the context. They are
            // then combined with the Zip extension rather than a Cartesian product.
            return GetZipAsAssertions(
                factSets.Select(fs => GetValuesForFacts(fs.Variable, fs.GetFacts(), context).Select(fv => (fs.Variable.Name, fv))),
                shouldEvaluateFallbackValuesExpressions);
        }

        private static IEnumerable<FactValueBase> GetValuesForFacts(
            FactVariable variable, IEnumerable<IXbrlFact> resolvedFacts, FactFilteringContext context)
        {
            // Built once per call and shared by every unreported fact. It stays null when the
            // variable has no fallback value.
            FallbackValue fallbackValue = variable.FallbackValue
                .FastMap(v => new FallbackValue(v, variable.ShouldBindFactsAsSequence)).OrValue(() => null);
            // Facts the document does not report map to the fallback; reported facts map to the
            // document's value for them.
            return resolvedFacts.Select(f => !context.Document.IsReportedFact(f) ? fallbackValue : context.Document.GetValueForFact(f));
        }

        private static IEnumerable<AssertionValuesCombination> GetZipAsAssertions(IEnumerable<IEnumerable<(string, FactValueBase)>> valuesForVariables, bool shouldEvaluateFallbackValuesExpressions)
        {
            return valuesForVariables.Zip(vwv => vwv.Item2).Select(values => new AssertionValuesCombination(values))
                .Where(c => DoesContainAnyNonFallbackValues(c, shouldEvaluateFallbackValuesExpressions));
        }
    }
}
