/*
 * Holds the facts a variable's filters selected, plus the coverage context used when they were
 * selected. A set is fully resolved when the variable has no externally dependent filters. Its
 * facts are then final, and GetFacts() and GetUnusedFacts can work on them directly. Otherwise
 * GetFacts(context, ...) first runs those filters against the current FactFilteringContext. It
 * then optionally applies implicit aspect filtering before returning the facts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using SuccincT.Functional;
using Validation.FormulaLinkbase.Models.Filters;
using Validation.FormulaLinkbase.Models.Variables;

namespace Validation.FormulaLinkbase.Models
{
    internal sealed class FactSet
    {
        private readonly IReadOnlyCollection<IXbrlFact> _facts;

        public FactSet(FactVariable variable, AspectCoveringContext aspectCoveringContext,
            IReadOnlyCollection<IXbrlFact> facts)
        {
            Variable = variable;
            AspectCoveringContext = aspectCoveringContext;
            _facts = facts;
        }

        public FactVariable Variable { get; }
        public AspectCoveringContext AspectCoveringContext { get; }

        /// <summary>
        /// Checked on every access, so it reflects whatever the variable's filters report at that
        /// time.
        /// </summary>
        public bool IsFullyResolved => !Variable.GetExternallyDependentFilters().Any();
        /// <summary>
        /// A set that still needs external filters is never reported empty, because its final facts
        /// are unknown until filtering.
        /// </summary>
        public bool IsEmpty => IsFullyResolved && !_facts.Any();

        public IReadOnlyCollection<IXbrlFact> GetFacts(FactFilteringContext context, bool shouldUseImplicitFiltering)
        {
            return GetResolvedFacts(context)
                .Into(facts => ApplyImplicitFilteringIfRequired(facts, context, shouldUseImplicitFiltering))
                .ToReadOnly();
        }

        /// <summary>
        /// Only valid for fully resolved sets, since the stored facts are final only then.
        /// </summary>
        public IReadOnlyCollection<IXbrlFact> GetFacts()
        {
            if (!IsFullyResolved)
            {
                throw new InvalidOperationException("Cannot get facts for not fully resolved set");
            }

            return _facts;
        }

        /// <summary>
        /// Example: facts {f1,f2,f3} with used ids {f2,x} gives a set of {f1,f3}. Ids that are not
        /// in the set are ignored, and an unresolved set comes back unchanged.
        /// </summary>
        public FactSet GetUnusedFacts(ISet<string> usedFactsIds)
        {
            if (!IsFullyResolved)
            {
                return this;
            }

            // ToDictionary throws if two facts share an Id. The result's order follows the hash
            // set rather than the original collection.
            var allFactsById = _facts.ToDictionary(x => x.Id, x => x);
            var allFactIds = new HashSet<string>(_facts.Select(x => x.Id));
            allFactIds.ExceptWith(usedFactsIds);


            return new FactSet(Variable, AspectCoveringContext,
                allFactIds.Select(id => allFactsById[id]).ToReadOnly());
        }

        private static IEnumerable<IXbrlFact> ApplyImplicitFilteringIfRequired(IEnumerable<IXbrlFact> facts,
            FactFilteringContext context, bool shouldUseImplicitFiltering)
        {
            // Implicit filtering uses the assertion-level coverage context from the filtering
            // context, not this set's AspectCoveringContext.
            return !shouldUseImplicitFiltering
                ? facts
                : new ImplicitAspectFilter()
                    .Filter(facts, context.AssertionAspectCoveringContext, context);
        }

        private IEnumerable<IXbrlFact> GetResolvedFacts(FactFilteringContext context)
        {
            return IsFullyResolved ? _facts : FilterWithExternallyDependentFilters(context);
        }

        private IEnumerable<IXbrlFact> FilterWithExternallyDependentFilters(FactFilteringContext context)
        {
            // Filters run in sequence, each on the previous filter's output. All of them receive
            // the assertion coverage context and the current filtering context, so results can
            // depend on variables bound earlier.
            return Variable.GetExternallyDependentFilters().Aggregate((IEnumerable<IXbrlFact>)_facts, (facts, filter) =>
                filter.Filter(facts, context.AssertionAspectCoveringContext, context));
        }
    }
}
