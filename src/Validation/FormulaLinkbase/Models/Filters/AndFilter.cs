/*
 * Passes the facts through each child filter in turn, so each child receives the previous child's
 * output. Complementing the result is left to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal class AndFilter : BooleanFilterBase
	{
		public AndFilter(IReadOnlyCollection<FactFilterBase> childFilters, bool isComplement = false)
			: base(childFilters, isComplement)
		{
		}

		protected override IEnumerable<IXbrlFact> ApplyChildFilters(IEnumerable<IXbrlFact> facts,
			AspectCoveringContext variableAspectCoveringContext, FactFilteringContext context)
		{
			// With no child filters, Aggregate returns the input facts unchanged. Children also
			// apply their coverage changes in list order.
			return ChildFilters
				.Aggregate(facts, (current, childFilter) =>
					childFilter.Filter(current, variableAspectCoveringContext, context));
		}
	}
}
