/*
 * Keeps facts whose scenario dimensions compare equal to those of the referenced variable's source
 * facts, using XbrlTagData.CompareDimensionList. The covering step covers all dimensions.
 */
using System.Linq;
using Common.Extensions;
using Data;
using System.Collections.Generic;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class MatchScenarioFilter : MatchFilterBase
    {
        public MatchScenarioFilter(string variableName, bool shouldMatchAny, bool shouldCoverAspect)
            : base(variableName, shouldMatchAny, shouldCoverAspect)
        {
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            var factsForMatching = GetFactsFromReferencedVariableForMatching(context);
            // Without source facts nothing matches, not even a fact with no dimensions.
            if (!factsForMatching.Any())
            {
                return Enumerable.Empty<IXbrlFact>();
            }

            var allowedScenarioContents = GetScenarioContents(GetMatchValueSources(factsForMatching));
            // A fact passes if it matches any allowed scenario list. With match-any off, that
            // collection holds only the first source fact's scenario.
            return facts.Where(f => allowedScenarioContents.Any(sc => XbrlTagData.CompareDimensionList(sc, f.ScenarioContent)));
        }

        protected override void CoverAspect(AspectCoveringContext context)
        {
            context.CoverAllDimensions();
        }

        private static IReadOnlyCollection<IList<BaseDomainMemberReference>> GetScenarioContents(IEnumerable<IXbrlFact> facts)
        {
            return facts.Select(f => f.ScenarioContent).ToReadOnly();
        }
    }
}
