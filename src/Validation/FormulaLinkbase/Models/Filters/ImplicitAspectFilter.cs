/*
 * Restricts facts to those that match the fact of the last resolved variable on every uncovered
 * aspect and that the filtering context reports as related to it. If no such reference fact can be
 * found, the input passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Validation.FormulaLinkbase.Models.Values;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class ImplicitAspectFilter : FactFilterBase
	{
		public ImplicitAspectFilter()
			: base(false)
		{
		}

		public override IEnumerable<IXbrlFact> Filter(IEnumerable<IXbrlFact> facts, AspectCoveringContext aspectCoveringContext,
			FactFilteringContext context)
		{
			return TryGetFactForLastResolvedVariable(context)
				.MatchResult(
					f => GetFactsWithSameUncoveredAspects(f, facts, aspectCoveringContext, context),
					facts);
		}

		private static Option<IXbrlFact> TryGetFactForLastResolvedVariable(FactFilteringContext context)
			=> context
				.TryGetValueForLastVariableResolvedWithoutFallback()
				.FastMap(fv => TryGetFact(fv, context));

		private static Option<IXbrlFact> TryGetFact(FactValueBase value, FactFilteringContext context)
		{
			switch (value)
			{
				// A singular value leads to a fact only when it carries a fact id.
				case ISingularValue singularValue:
					return singularValue.FactId.FastMap(fi => FindFactInDocument(context, fi));
				case FactValueSet factValueSet:
					// For a value set only the first value is tried, recursively; an empty set
					// gives no fact.
					return factValueSet.Values.TryFirst().FastMap(v => TryGetFact(v, context));
				case FallbackValue f:
					// Fallback values have no fact to compare against, so the filter lets
					// everything through.
					return Option<IXbrlFact>.None();
				default:
					// Any other value type throws instead of being silently passed.
					throw new ArgumentOutOfRangeException("Unknown FactValue type " + value.GetType());
			}
		}

		private static IXbrlFact FindFactInDocument(FactFilteringContext context, string factId)
			=> context.Document.FindFact(factId);

		private static IEnumerable<IXbrlFact> GetFactsWithSameUncoveredAspects(
			IXbrlFact fact,
			IEnumerable<IXbrlFact> facts,
			AspectCoveringContext aspectCoveringContext,
			FactFilteringContext context)
		{
			// Both checks must hold: the uncovered aspects are equal under the current coverage,
			// and the two fact ids are related.
			return facts
				.Where(f => FactsByUncoveredAspectsComparer.Equals(f, fact, aspectCoveringContext, context.Document) &&
					context.AreFactsRelated(fact.Id, f.Id));
		}
	}
}
