/*
 * Unions the results of all child filters, each run on the same input. Repeats are removed by fact
 * id, so a fact kept by several children appears once.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal class OrFilter : BooleanFilterBase
	{
		public OrFilter(IReadOnlyCollection<FactFilterBase> childFilters, bool isComplement = false)
			: base(childFilters, isComplement)
		{
		}

		protected override IEnumerable<IXbrlFact> ApplyChildFilters(IEnumerable<IXbrlFact> facts,
			AspectCoveringContext variableAspectCoveringContext, FactFilteringContext context)
		{
			// With no children the result is empty; DistinctBy keeps the first occurrence of each
			// id.
			return ChildFilters
				.SelectMany(f => f.Filter(facts, variableAspectCoveringContext, context))
				.DistinctBy(x => x.Id);
		}
	}
}
