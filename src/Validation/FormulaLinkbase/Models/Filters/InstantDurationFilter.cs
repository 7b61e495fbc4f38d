/*
 * Keeps facts whose period lines up with the period of a fact bound to another, already resolved
 * variable. The first fact involved in that variable's value is fetched from the document.
 * HasSamePeriod then compares its period with each candidate's start date. CoverAspect covers the
 * period aspect, and covering is off by default.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Collections;
using Data;
using Validation.FormulaLinkbase.Models.Values;
using SuccincT.Functional;
using SuccincT.Options;
using TaxonomyData.Enums;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class InstantDurationFilter : AspectCoveringFilterBase
    {
        private readonly string _variableName;
        private readonly bool _shouldCheckStartBoundary;

        public InstantDurationFilter(string variableName, bool shouldCheckStartBoundary, bool shouldCoverAspect = false)
            : base(shouldCoverAspect, true)
        {
            _variableName = variableName;
            _shouldCheckStartBoundary = shouldCheckStartBoundary;
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            // When the variable yields no fact, the result is empty rather than the unfiltered
            // input.
            return TryGetFactFromReferencedVariable(context)
                .MatchResult(
                    x => facts.Where(f => HasSamePeriod(f, x.PeriodReference)),
                    CollectionEx.Empty<IXbrlFact>);
        }

        protected override void CoverAspect(AspectCoveringContext context)
        {
            context.CoverAspect(Aspect.Period);
        }

        private Option<IXbrlFact> TryGetFactFromReferencedVariable(FactFilteringContext context)
        {
            // Only the first fact found for the variable's involved ids is used; any others are
            // ignored.
            return context.GetValueForResolvedVariable(_variableName)
                .GetInvolvedFactIds()
                .Into(ids => context.Document.GetFacts(ids))
                .TryFirst();
        }

        /// <summary>
        /// For a duration source period with start checking on, the start dates must be equal. In
        /// every other case the fact's start date is compared with the source's end date.
        /// </summary>
        private bool HasSamePeriod(IXbrlFact fact, XbrlPeriod periodToMatch)
        {
            // Only the candidate fact's start date is examined; its end date and period type take
            // no part in the match.
            return periodToMatch.Type == PeriodType.Duration && _shouldCheckStartBoundary
                ? fact.PeriodReference.StartDate == periodToMatch.StartDate
                : fact.PeriodReference.StartDate == periodToMatch.EndDate;
        }
    }
}
