/*
 * Keeps facts whose value for one dimension equals a value that the same dimension has on a fact
 * of a referenced variable. It marks the dimension covered when asked. The referenced facts come
 * from the base class, and facts lacking the dimension never match.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class MatchDimensionFilter : MatchFilterBase
	{
		private readonly string _dimensionName;

		public MatchDimensionFilter(string variableName, string dimensionName, bool shouldMatchAny = false, bool shouldCoverAspect = false)
			: base(variableName, shouldMatchAny, shouldCoverAspect)
		{
			_dimensionName = dimensionName;
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			var factsFromReferencedVariable = GetFactsFromReferencedVariableForMatching(context);
			// With no referenced facts nothing can match, so the result is empty.
			if (!factsFromReferencedVariable.Any())
			{
				return Enumerable.Empty<IXbrlFact>();
			}

			var matchValueSources = GetMatchValueSources(factsFromReferencedVariable);
			var allowedValues = GetDimensionValues(context, matchValueSources);
			// The allowed values are built once and searched linearly for each fact.
			return facts.Where(f => IsDimensionValueForFactAllowed(f, allowedValues, context));
		}

		protected override void CoverAspect(AspectCoveringContext context)
		{
			context.CoverDimension(_dimensionName);
		}

		private IReadOnlyCollection<string> GetDimensionValues(FactFilteringContext context, IEnumerable<IXbrlFact> dimensionValueSources)
		{
			// Referenced facts without the dimension contribute no value. Example: sources with
			// values M1, none and M2 allow {M1, M2}.
			return dimensionValueSources
				.Select(x => context.Document.TryGetDimensionValueForFact(x, _dimensionName))
				.Where(dv => dv != null)
				.ToReadOnly();
		}

		private bool IsDimensionValueForFactAllowed(IXbrlFact fact, IReadOnlyCollection<string> allowedValues, FactFilteringContext context)
		{
			return context.Document
				.TryGetDimensionValueForFact(fact, _dimensionName)
				.Into(v => IsAllowedValue(v, allowedValues));
		}

		/// <summary>
		/// A fact lacking the dimension yields null and is rejected.
		/// </summary>
		private static bool IsAllowedValue(string value, IEnumerable<string> allowedValues)
			=> value != null && allowedValues.Contains(value);
	}
}
