/*
 * Base for filters that combine child filters. It counts as externally dependent when any child
 * is. The subclass combines the children's results, and that result can then be complemented
 * against the input.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal abstract class BooleanFilterBase : FactFilterBase
	{
		protected BooleanFilterBase(IReadOnlyCollection<FactFilterBase> childFilters, bool isComplement = false)
			: base(childFilters.Any(x => x.IsExternallyDependent))
		{
			ChildFilters = childFilters.ToReadOnly();
			IsComplement = isComplement;
		}

		public IEnumerable<FactFilterBase> ChildFilters { get; }

		public bool IsComplement { get; }

		public override IEnumerable<IXbrlFact> Filter(IEnumerable<IXbrlFact> facts,
			AspectCoveringContext variableAspectCoveringContext, FactFilteringContext context)
		{
			// The input is turned into a list first because it may be read twice: once by the
			// children and once by the complement step.
			var factsAsList = facts.AsList();

			var result = ApplyChildFilters(factsAsList, variableAspectCoveringContext, context);
			// Complement example: input {A,B,C} with children keeping {B} gives {A,C}.
			return IsComplement ? factsAsList.Except(result) : result;
		}

		protected abstract IEnumerable<IXbrlFact> ApplyChildFilters(IEnumerable<IXbrlFact> facts,
			AspectCoveringContext variableAspectCoveringContext, FactFilteringContext context);
	}
}
