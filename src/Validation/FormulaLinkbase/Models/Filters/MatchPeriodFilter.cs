/*
 * Keeps facts whose period equals one of the referenced variable's source fact periods.
 * CoverAspect covers the period aspect.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using MoreLinq;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class MatchPeriodFilter : MatchFilterBase
    {
        public MatchPeriodFilter(string variableName, bool shouldMatchAny = false, bool shouldCoverAspect = false)
            : base(variableName, shouldMatchAny, shouldCoverAspect)
        {
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            var factsForMatching = GetFactsFromReferencedVariableForMatching(context);
            if (!factsForMatching.Any())
            {
                // A referenced variable with no facts yields no matches at all.
                return Enumerable.Empty<IXbrlFact>();
            }

            // With match-any off, only the first source fact's period is allowed; with it on, a
            // fact matching any source period passes.
            var allowedPeriods = GetPeriods(GetMatchValueSources(factsForMatching));
            return facts.Where(f => allowedPeriods.Contains(f.PeriodReference));
        }

        protected override void CoverAspect(AspectCoveringContext context)
        {
            context.CoverAspect(Aspect.Period);
        }

        private static ISet<XbrlPeriod> GetPeriods(IEnumerable<IXbrlFact> facts)
        {
            // The static call selects System.Linq's ToHashSet, since MoreLinq, imported here, also
            // defines an extension with that name.
            return Enumerable.ToHashSet(facts.Select(f => f.PeriodReference));
        }
    }
}
