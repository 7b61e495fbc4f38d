/*
 * Changes aspect coverage without removing any facts. For each listed aspect it marks the aspect
 * covered when the flag is set and uncovered when it isn't. This happens in both the variable's
 * covering context and the assertion's covering context, since the base Filter calls the coverage
 * step for each.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class AspectCoverFilter : AspectCoveringFilterBase
	{
		private readonly IReadOnlyList<Aspect> _aspects;

		public AspectCoverFilter(IEnumerable<Aspect> aspects, bool shouldCoverAspect = false)
			: base(shouldCoverAspect, false)
		{
			// The aspects are copied into a list once, so the loop can index them.
			_aspects = aspects.ToList();
		}

		public AspectCoverFilter(Aspect aspect, bool shouldCoverAspect = false)
			: this(aspect.Yield(), shouldCoverAspect)
		{
		}

		// needn't filter as it's aspect coverer
		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext c)
			=> facts;

		/// <summary>
		/// Overrides the base check so coverage changes even when the flag is false; in that case
		/// the aspects are uncovered rather than covered.
		/// </summary>
		protected override void CoverAspectIfRequired(AspectCoveringContext aspectCoveringContext)
		{
			CoverAspect(aspectCoveringContext);
		}

		protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
		{
			for (var i = 0; i < _aspects.Count; ++i)
			{
				if (ShouldCoverAspect)
				{
					aspectCoveringContext.CoverAspect(_aspects[i]);
				}
				else
				{
					aspectCoveringContext.UncoverAspect(_aspects[i]);
				}
			}
		}
	}
}
