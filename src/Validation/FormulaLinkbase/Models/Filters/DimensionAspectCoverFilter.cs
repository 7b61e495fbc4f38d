/*
 * Passes facts through unchanged and only changes coverage of one dimension. With the flag set it
 * covers that dimension, otherwise it uncovers it, in both the variable's and the assertion's
 * covering contexts.
 */
using System.Collections.Generic;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class DimensionAspectCoverFilter : AspectCoveringFilterBase
	{
		private readonly string _dimensionName;

		public DimensionAspectCoverFilter(string dimensionName, bool shouldCoverAspect = false)
			: base(shouldCoverAspect, false)
		{
			_dimensionName = dimensionName;
		}

		// needn't filter as it's aspect coverer
		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext c)
			=> facts;

		/// <summary>
		/// Overrides the base check so the uncover branch runs when the flag is false.
		/// </summary>
		protected override void CoverAspectIfRequired(AspectCoveringContext aspectCoveringContext)
		{
			CoverAspect(aspectCoveringContext);
		}

		protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
		{
			if (ShouldCoverAspect)
			{
				aspectCoveringContext.CoverDimension(_dimensionName);
			}
			else
			{
				aspectCoveringContext.UncoverDimension(_dimensionName);
			}
		}
	}
}
