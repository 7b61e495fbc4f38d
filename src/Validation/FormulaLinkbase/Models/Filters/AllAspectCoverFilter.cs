/*
 * Lets every fact through unchanged, and its aspect cover marks all dimensions first and then all
 * remaining aspects; it always passes true as its first base argument.
 */
using System.Collections.Generic;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class AllAspectCoverFilter : AspectCoveringFilterBase
	{
		public AllAspectCoverFilter()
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
			context.CoverAllAspects();
		}
	}
}
