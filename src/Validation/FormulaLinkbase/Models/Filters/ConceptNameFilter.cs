/*
 * Keeps facts whose name is in a set of concept names, or with the complement flag those whose
 * name isn't. It covers the concept aspect when asked. When the input holds as many facts as the
 * document, it takes facts straight from the document by name instead of testing each fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class ConceptNameFilter : AspectCoveringFilterBase
	{
		private readonly ISet<string> _conceptNames;

		private readonly bool _isComplement;

		public ConceptNameFilter(string conceptName, bool shouldCoverAspect = false, bool isComplement = false)
			: this(conceptName.Yield(), shouldCoverAspect, isComplement)
		{
		}

		public ConceptNameFilter(IEnumerable<string> conceptNames, bool shouldCoverAspect = false, bool isComplement = false)
			: base(shouldCoverAspect, false)
		{
			// Names are compared ordinally, so names differing only in case count as distinct.
			_conceptNames = new HashSet<string>(conceptNames, StringComparer.Ordinal);
			_isComplement = isComplement;
		}

		/// <summary>
		/// Chooses which of the document's fact sets the count and the lookups use.
		/// </summary>
		public bool IsFromCalculation { get; set; }

		protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts,
			FactFilteringContext context)
		{
			var factsAsList = facts.AsList();
			// An equal count is taken to mean the input is the whole document, which allows the
			// indexed lookup by name.
			if (factsAsList.Count == context.Document.GetFactCount(IsFromCalculation))
			{
				// short-circuit case of all facts
				var allFacts = _conceptNames
					.SelectMany(cn => context.Document.GetFactsByName(cn, IsFromCalculation));
			// In the short-circuit case, the complement is every document fact minus those found
			// by name.
			return _isComplement
				? context.Document.GetFacts(IsFromCalculation).Except(allFacts)
				: allFacts;
			}
			// Example: with names {X} and facts named X and Y, X is kept, or Y is kept with the
			// complement flag.
			return factsAsList
				.Where(x => _conceptNames.Contains(x.FactName).Into(InvertIfComplement));
		}

		protected override void CoverAspect(AspectCoveringContext context)
		{
			context.CoverAspect(Aspect.Concept);
		}

		private bool InvertIfComplement(bool value)
			=> _isComplement ? !value : value;
	}
}
