/*
 * Selects facts by whether they carry one typed dimension, deciding per fact as the result is
 * enumerated. When covering is requested, the base Filter covers that dimension in the variable
 * and assertion contexts first.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	/// <summary>
	/// Keeps facts that contain the typed dimension, or those that lack it when complemented.
	/// </summary>
	internal sealed class TypedDimensionFilter : AspectCoveringFilterBase
	{
		private readonly string _dimensionName;

		private readonly bool _isComplement;

		public TypedDimensionFilter(string dimensionName, bool isComplement = false, bool shouldCoverAspect = false)
			: base(shouldCoverAspect, false)
		{
			_dimensionName = dimensionName;
			_isComplement = isComplement;
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			return facts
				.Where(f => DoesFactSatisfyFilter(f).Into(InvertIfComplement));
		}

		protected override void CoverAspect(AspectCoveringContext context)
		{
			// The same dimension is covered whether or not the filter is complemented.
			context.CoverDimension(_dimensionName);
		}

		private bool DoesFactSatisfyFilter(IXbrlFact fact)
		{
			// Only presence is checked here; the dimension's value is never read.
			return fact.DoesContainTypedDimension(_dimensionName);
		}

		private bool InvertIfComplement(bool value)
			=> _isComplement ? !value : value;
	}
}
