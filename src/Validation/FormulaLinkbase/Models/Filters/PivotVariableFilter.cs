/*
 * Ignores the incoming facts and returns at most the document's first filing indicator. Its
 * covering step marks every aspect and every dimension as covered.
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class PivotVariableFilter : AspectCoveringFilterBase
    {
        public PivotVariableFilter()
            : base(true, false)
        {
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> c, FactFilteringContext context)
        {
            // Take(1) yields an empty result when the document has no filing indicators.
            return context.Document.FilingIndicators.Take(1);
        }

        protected override void CoverAspect(AspectCoveringContext context)
        {
            context.CoverAllAspects();
            context.CoverAllDimensions();
        }
    }
}
