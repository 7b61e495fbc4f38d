/*
 * Filters facts by an explicit dimension. When the reference lists no members, it keeps facts
 * having any non-typed entry for that dimension; otherwise it keeps facts the document returns for
 * one of the listed members. The complement flag inverts the selection, and coverage marks the
 * dimension covered.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class ExplicitDimensionFilter : AspectCoveringFilterBase
	{
		private readonly ExplicitDimensionReference _explicitDimensionReference;

		private readonly bool _isComplement;

		public ExplicitDimensionFilter(
			ExplicitDimensionReference explicitDimensionReference,
			bool isComplement = false,
			bool shouldCoverAspect = false)
			: base(shouldCoverAspect, false)
		{
			_explicitDimensionReference = explicitDimensionReference;
			_isComplement = isComplement;
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			// A whole-dimension reference tests each input fact lazily instead of pulling matches
			// from the document.
			if (_explicitDimensionReference.DoesReferenceWholeDimension)
			{
				// optimalization to avoid materializing huge number of IXbrlFacts in the claim case
				return facts.Where(f => DoesFactReferenceDimension(f).Into(InvertIfComplement));
			}

			// Member case: facts looked up in the document are combined with the input through set
			// operations.
			var factsSatisfyingFilter = GetDocumentFactsSatisfyingFilter(context);
			// The hash set also drops duplicate input facts, and the result comes back in set
			// order rather than input order.
			var factsAsHashSet = new HashSet<IXbrlFact>(facts);
			if (_isComplement)
			{
				// Example: input {A,B,C} with document matches {B,D} gives {A,C} under complement
				// and {B} otherwise.
				factsAsHashSet.ExceptWith(factsSatisfyingFilter);
			}
			else
			{
				factsAsHashSet.IntersectWith(factsSatisfyingFilter);
			}
			return factsAsHashSet;
		}

		protected override void CoverAspect(AspectCoveringContext context)
		{
			context.CoverDimension(_explicitDimensionReference.Dimension);
		}

		private bool InvertIfComplement(bool value)
			=> _isComplement ? !value : value;

		private bool DoesFactReferenceDimension(IXbrlFact fact)
		{
			// Typed dimension entries are skipped, so a typed value for the same dimension doesn't
			// count as referencing it.
			return fact.ScenarioContent
				.Where(dmr => !(dmr is TypedDomainMemberReference))
				.Any(x => x.Dimension == _explicitDimensionReference.Dimension);
		}

		private IEnumerable<IXbrlFact> GetDocumentFactsSatisfyingFilter(FactFilteringContext context)
		{
			if (_explicitDimensionReference.Members.Count == 1)
			{
				return GetFactsByExplicitDimensionValue(_explicitDimensionReference.Members.First(), context.Document);
			}

			// Several members union their document lookups; any repeats vanish in the set
			// operations above.
			return _explicitDimensionReference.Members
				.SelectMany(x => GetFactsByExplicitDimensionValue(x, context.Document));
		}

		private IEnumerable<IXbrlFact> GetFactsByExplicitDimensionValue(string value, Document document)
		{
			return document.GetFactsByExplicitDimensionValue(_explicitDimensionReference.Dimension, value);
		}
	}
}
