/*
 * Base for filters that can mark aspects as covered. Filter first applies coverage to the
 * variable's context, then to the assertion's context taken from the filtering context, and only
 * then runs the subclass's fact filtering.
 */
using System.Collections.Generic;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal abstract class AspectCoveringFilterBase : FactFilterBase
	{
		protected readonly bool ShouldCoverAspect;

		protected AspectCoveringFilterBase(bool shouldCoverAspect, bool isExternallyDependent)
			: base(isExternallyDependent)
		{
			ShouldCoverAspect = shouldCoverAspect;
		}

		protected abstract IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context);

		public override IEnumerable<IXbrlFact> Filter(IEnumerable<IXbrlFact> facts,
			AspectCoveringContext variableAspectCoveringContext, FactFilteringContext context)
		{
			// Coverage happens before filtering and doesn't depend on its result, so it takes
			// effect even when no fact passes.
			CoverAspectIfRequired(variableAspectCoveringContext);
			CoverAspectIfRequired(context .AssertionAspectCoveringContext);
			return FilterImpl(facts, context);
		}

		/// <summary>
		/// By default coverage is applied only when ShouldCoverAspect is true; subclasses override
		/// this to act in both cases.
		/// </summary>
		protected virtual void CoverAspectIfRequired(AspectCoveringContext aspectCoveringContext)
		{
			if (!ShouldCoverAspect)
			{
				return;
			}

			CoverAspect(aspectCoveringContext);
		}

		protected abstract void CoverAspect(AspectCoveringContext aspectCoveringContext);
	}
}
