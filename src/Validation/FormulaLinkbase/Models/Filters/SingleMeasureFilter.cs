/*
 * Keeps facts whose unit is a single measure with the configured name, or the opposite for a
 * complement filter. CoverAspect covers the unit aspect.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class SingleMeasureFilter : AspectCoveringFilterBase
    {
        private readonly string _measure;
        private readonly bool _isComplement;

        public SingleMeasureFilter(string measure, bool isComplement, bool shouldCoverAspect)
            : base(shouldCoverAspect, false)
        {
            _measure = measure;
            _isComplement = isComplement;
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            return facts.Where(f => DoesSatisfyFilter(f, context, _measure).Into(InvertIfComplement));
        }

        protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
        {
            aspectCoveringContext.CoverAspect(Aspect.Unit);
        }

        private static bool DoesSatisfyFilter(IXbrlFact fact, FactFilteringContext context, string measureName)
        {
            var unit = context.Document.GetUnit(fact.UnitRef);
            // A unit with any denominator never matches, so a ratio whose numerator is the measure
            // fails; only a unit without a denominator and with a numerator value equal to the
            // name passes.
            return unit.Denominator == null && unit.Numerator.GetXbrlValue() == measureName;
        }

        private bool InvertIfComplement(bool value)
        {
            // Same inversion as in the other filters, with the condition written the other way
            // round.
            return _isComplement ? !value : value;
        }
    }
}
