/*
 * Removes facts whose scenario content names an excluded dimension, checking each fact lazily as
 * the result is enumerated. When covering is requested, the base Filter first records every
 * excluded dimension as covered in both the variable and assertion contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	/// <summary>
	/// Drops every fact that carries any of the named dimensions, typed or explicit.
	/// </summary>
	internal sealed class ExcludeDimensionsFilter : AspectCoveringFilterBase
	{
		private readonly ISet<string> _excludedDimensionNames;

		public ExcludeDimensionsFilter(IEnumerable<string> dimensionNames, bool shouldCoverAspect = false)
			: base(shouldCoverAspect, false)
		{
			// Names are compared ordinally, so names that differ only in case are different
			// dimensions, and duplicate names collapse into one entry.
			_excludedDimensionNames = new HashSet<string>(dimensionNames, StringComparer.Ordinal);
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			return facts.Where(x => DoesFactSatisfyFilter(x));
		}

		protected override void CoverAspect(AspectCoveringContext context)
		{
			// Each excluded dimension is covered.
			foreach (string dimension in _excludedDimensionNames)
			{
				context.CoverDimension(dimension);
			}
		}

		private bool DoesFactSatisfyFilter(IXbrlFact fact)
		{
			// Returns false at the first excluded scenario entry; a fact with no scenario entries
			// always passes.
			for (int i = 0; i < fact.ScenarioContent.Count; ++i)
			{
				if (_excludedDimensionNames.Contains(fact.ScenarioContent[i].Dimension))
				{
					return false;
				}
			}
			return true;
		}
	}
}
