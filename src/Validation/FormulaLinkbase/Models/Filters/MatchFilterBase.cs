/*
 * Shared base for filters that match facts against values taken from another resolved variable's
 * facts. GetFactsFromReferencedVariableForMatching loads those facts from the document.
 * GetMatchValueSources then limits them to the first one unless matching any is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Validation.FormulaLinkbase.Models.Values;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal abstract class MatchFilterBase : AspectCoveringFilterBase
    {
        private readonly string _variableName;
        private readonly bool _shouldMatchAny;

        protected MatchFilterBase(string variableName, bool shouldMatchAny, bool shouldCoverAspect)
            : base(shouldCoverAspect, true)
        {
            _variableName = variableName;
            _shouldMatchAny = shouldMatchAny;
        }

        protected IReadOnlyCollection<IXbrlFact> GetFactsFromReferencedVariableForMatching(FactFilteringContext context)
        {
            return context.GetValueForResolvedVariable(_variableName)
                .GetInvolvedFactIds()
                .Into(ids => context.Document.GetFacts(ids))
                .ToReadOnly();
        }

        protected IEnumerable<IXbrlFact> GetMatchValueSources(IEnumerable<IXbrlFact> factsForMatching)
        {
            return !_shouldMatchAny
                ? factsForMatching.Take(1)
                : factsForMatching;
        }
    }
}
