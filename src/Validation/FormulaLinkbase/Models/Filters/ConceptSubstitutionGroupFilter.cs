/*
 * Keeps facts whose derived substitution group matches the configured name, or keeps the others
 * when the complement flag is set. Strict mode is rejected when filtering runs, not at
 * construction, and covering adds no aspect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class ConceptSubstitutionGroupFilter : AspectCoveringFilterBase
	{
		private readonly string	_groupName;
		private readonly bool	_isStrict;
		private readonly bool	_isComplement;

		public ConceptSubstitutionGroupFilter(string groupName, bool isStrict, bool shouldCoverAspect, bool isComplement)
			: base(shouldCoverAspect, false)
		{
			_groupName = groupName;
			_isStrict = isStrict;
			_isComplement = isComplement;
		}

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
		{
			if (!_isStrict)
			{
				return facts.Where(f => 
					string
						.Equals(GetFactSubstitutionGroup(f), _groupName, StringComparison.OrdinalIgnoreCase)
						.Into(InvertIfComplement));
			}

			throw new ArgumentException("Unsupported case: 'strict' attribute value must be false");
		}

		protected override void CoverAspect(AspectCoveringContext aspectCoveringContext)
		{

		}

		/// <summary>
		/// A fact counts as a tuple when its Tuple.Item1 holds any non-blank text, and as an item
		/// otherwise. The match is case-insensitive, so a group name of XBRLI:ITEM matches every
		/// non-tuple fact.
		/// </summary>
		private static string GetFactSubstitutionGroup(IXbrlFact fact) 
			=> string.IsNullOrWhiteSpace(fact.Tuple.Item1) ? "xbrli:item" : "xbrli:tuple";

		private bool InvertIfComplement(bool value) => _isComplement ? !value : value;
	}
}
