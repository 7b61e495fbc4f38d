/*
 * Carries the state a formula needs while its variables are bound one at a time: the document, the
 * resolved parameters, the values already bound to variables, and related-fact links.
 * CopyWithResolvedVariable produces the next context for each binding. The binding list and the
 * related-fact map are copied. The assertion coverage context and the set of fact ids bound at
 * least once are shared by every copy. GetValuesForFacts turns a variable's filtered facts into
 * values: one per fact, one set per group, a single set, or a fallback when no facts remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using SuccincT.Options;
using Validation.FormulaLinkbase.Contracts;
using Validation.FormulaLinkbase.Models.Filters;
using Validation.FormulaLinkbase.Models.Values;
using Validation.FormulaLinkbase.Models.Variables;
using FactItems =
System.Collections.Generic.IReadOnlyCollection<(Validation.FormulaLinkbase.Models.Variables.FactVariable variable, Validation.FormulaLinkbase.Models.Values.FactValueBase value)>;
using FallbackFactItems =
System.Collections.Generic.IEnumerable<(Validation.FormulaLinkbase.Models.Variables.FactVariable variable, Validation.FormulaLinkbase.Models.Values.FactValueBase value)>;
using ParameterItems =
System.Collections.Generic.IReadOnlyCollection<Validation.FormulaLinkbase.Models.Parameters.ResolvedParameter>;
using FallbackParameters = System.Collections.Generic.IEnumerable<Validation.FormulaLinkbase.Models.Parameters.ResolvedParameter>;

namespace Validation.FormulaLinkbase.Models
{
    internal class FactFilteringContext
    {

        private readonly FactItems _resolvedValuesForVariables;
        private readonly IDictionary<string, HashSet<string>> _relatedFactIdsByFactId;

        public FactFilteringContext(Document document, ParameterItems parameters)
            : this(document, parameters, new (FactVariable, FactValueBase)[0],
                new AspectCoveringContext(), new HashSet<string>(),
                new Dictionary<string, HashSet<string>>())
        {
        }

        /// <summary>
        /// The public constructor starts from no bound variables, a fresh coverage context and
        /// empty id and relation collections. Derived contexts come only from
        /// CopyWithResolvedVariable.
        /// </summary>
        private FactFilteringContext(Document document, ParameterItems parameters, FactItems resolvedValuesForVariables,
            AspectCoveringContext assertionAspectCoveringContext, ISet<string> factIdsResolvedForVariableAtLeastOnce,
            IDictionary<string, HashSet<string>> relatedFactIdsByFactId)
        {
            _resolvedValuesForVariables = resolvedValuesForVariables;
            _relatedFactIdsByFactId = relatedFactIdsByFactId;

            Document = document;
            Parameters = parameters;
            AssertionAspectCoveringContext = assertionAspectCoveringContext;
            FactIdsResolvedForVariableAtLeastOnce = factIdsResolvedForVariableAtLeastOnce;
        }

        public Document Document { get; }
        public ParameterItems Parameters { get; }
        public AspectCoveringContext AssertionAspectCoveringContext { get; }
        public ISet<string> FactIdsResolvedForVariableAtLeastOnce { get; }

        public FactFilteringContext CopyWithResolvedVariable(FactVariable variable, FactValueBase value)
        {
            // The binding list is copied, so the new binding is invisible to this context and to
            // earlier copies.
            var valuesForVariables = _resolvedValuesForVariables.ToList();
            valuesForVariables.Add((variable, value));

            // Each related-id set is copied too, so AddRelatedFactsToFact on the copy leaves this
            // context unchanged.
            var relatedFactIds = _relatedFactIdsByFactId.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value));

            // This set is shared by every copy, so the involved fact ids stay recorded even if the
            // returned context is discarded.
            FactIdsResolvedForVariableAtLeastOnce.AddRange(value.GetInvolvedFactIds());

            return new FactFilteringContext(Document, Parameters, valuesForVariables, AssertionAspectCoveringContext, FactIdsResolvedForVariableAtLeastOnce, relatedFactIds);
        }

        /// <summary>
        /// An empty fact collection yields the variable's fallback value if it has one, or nothing
        /// at all.
        /// </summary>
        public IEnumerable<FactValueBase> GetValuesForFacts(FactVariable variable,
            AspectCoveringContext aspectCoveringContext, IReadOnlyCollection<IXbrlFact> resolvedFacts,
            bool shouldUseImplicitFiltering)
        {
            return resolvedFacts.Any()
                ? BindAsSequenceIfNecessary(variable, aspectCoveringContext, resolvedFacts, shouldUseImplicitFiltering)
                : GetFallbackValueIfSpecified(variable);
        }

        /// <summary>
        /// Yields at most one FallbackValue, carrying the variable's sequence-binding flag.
        /// </summary>
        public IEnumerable<FactValueBase> GetFallbackValueIfSpecified(FactVariable variable)
        {
            return variable.FallbackValue.MatchResult(
                v => new FallbackValue(v, variable.ShouldBindFactsAsSequence).Yield(),
                Enumerable.Empty<FactValueBase>());
        }

        public FactValueBase GetValueForResolvedVariable(string variableName)
        {
            // Names compare with ordinal ==. First throws InvalidOperationException if no bound
            // variable has that name. If a name was bound twice, the earliest binding wins.
            return _resolvedValuesForVariables.First(x => x.variable.Name == variableName).value;
        }

        public IEnumerable<(string variableName, FactValueBase factValue)> GetValuesForResolvedVariables(IEnumerable<string> variableNames)
        {
            // Lookups are lazy and happen per name as the result is enumerated, so an unbound name
            // throws only when reached.
            return variableNames.Select(x => (x, GetValueForResolvedVariable(x)));
        }

        /// <summary>
        /// Each parameter is declared with the type of its resolved value.
        /// </summary>
        public IEnumerable<(string Name, Type Type)> GetParametersWithTypes()
        {
            return Parameters.Select(p => (p.Name, p.Value.GetType()));
        }

        public IEnumerable<(string Name, object Value)> GetParametersWithValues()
        {
            return Parameters.Select(p => (p.Name, p.Value));
        }

        /// <summary>
        /// Parameters involve no facts; a value with no string form is listed with no values.
        /// </summary>
        public IEnumerable<VariableResolutionResult> GetParameterResolutionResults()
        {
            return Parameters.Select(p => new VariableResolutionResult(p.Name, Enumerable.Empty<string>(),
                p.GetValueInStringFormat().MatchResult(v => v.Yield(), Enumerable.Empty<string>())));
        }


        /// <summary>
        /// Only entries whose value is not a FallbackValue are considered, in the order
        /// CopyWithResolvedVariable appended them. The result is None when there are no such
        /// entries.
        /// </summary>
        public Option<FactValueBase> TryGetValueForLastVariableResolvedWithoutFallback()
        {
            var valueWithoutFallback = _resolvedValuesForVariables.TryLast(x => x.value is FallbackValue == false);

            return valueWithoutFallback.Map(x => x.value);
        }

        /// <summary>
        /// Relations accumulate: repeated calls union the ids into one set per factId.
        /// </summary>
        public void AddRelatedFactsToFact(string factId, IEnumerable<string> relatedFactIds)

        {
            if (!_relatedFactIdsByFactId.TryGetValue(factId, out var currentRelatedFactIds))
            {
                _relatedFactIdsByFactId.Add(factId, currentRelatedFactIds = new HashSet<string>());
            }

            currentRelatedFactIds.AddRange(relatedFactIds);
        }

        public bool AreFactsRelated(string factId, string potentialRelatedFactId)
        {
            // A fact with no recorded relations counts as related to every fact. Once any relation
            // is added for it, only the listed ids count.
            return !_relatedFactIdsByFactId.TryGetValue(factId, out var relatedFactIds) || relatedFactIds.Contains(potentialRelatedFactId);
        }

        private IEnumerable<FactValueBase> BindAsSequenceIfNecessary(FactVariable variable,
            AspectCoveringContext aspectCoveringContext, IEnumerable<IXbrlFact> facts,
            bool shouldUseImplicitFiltering)
        {
            // Without sequence binding, each fact becomes its own value and so its own candidate
            // binding.
            return variable.ShouldBindFactsAsSequence
                ? BindAsSequence(aspectCoveringContext, facts, shouldUseImplicitFiltering)
                : facts.Select(Document.GetValueForFact);
        }

        private IEnumerable<FactValueSet> BindAsSequence(AspectCoveringContext aspectCoveringContext,
            IEnumerable<IXbrlFact> facts, bool shouldUseImplicitFiltering)
        {
            // Example: for facts A, B and C where the comparer treats B and C as equal, implicit
            // filtering yields two sets, {A} and {B,C}. Without it, a single set {A,B,C} is
            // yielded.
            return shouldUseImplicitFiltering
                ? GroupFactsByUncoveredAspects(aspectCoveringContext, facts)
                : new FactValueSet(facts.Select(Document.GetValueForFact)).Yield();
        }

        private IEnumerable<FactValueSet> GroupFactsByUncoveredAspects(AspectCoveringContext aspectCoveringContext,
            IEnumerable<IXbrlFact> facts)
        {
            // Each fact serves as its own grouping key. The comparer decides equality using the
            // given coverage context and the document.
            return facts.GroupBy(f => f, new FactsByUncoveredAspectsComparer(aspectCoveringContext, Document))
                .Select(factsGroup => new FactValueSet(factsGroup.Select(Document.GetValueForFact)));
        }
    }
}
