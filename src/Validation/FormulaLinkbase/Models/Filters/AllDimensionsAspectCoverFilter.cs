/*
 * Marks every dimension as covered for the variable while leaving the fact set untouched:
 * FilterImpl passes the facts straight through and CoverAspect covers all dimensions.
 */
using System.Collections.Generic;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class AllDimensionsAspectCoverFilter : AspectCoveringFilterBase
    {
        public AllDimensionsAspectCoverFilter()
            : base(true, false)
        {
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext c)
        {
            return facts;
        }

        protected override void CoverAspect(AspectCoveringContext context)
        {
            context.CoverAllDimensions();
        }
    }
}
