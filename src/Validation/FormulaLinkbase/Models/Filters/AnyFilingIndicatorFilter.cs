/*
 * Ignores both the incoming facts and the covering context, and returns the document's filing
 * indicators in their place, whatever was passed in.
 */
using System.Collections.Generic;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class AnyFilingIndicatorFilter : FactFilterBase
	{
		public AnyFilingIndicatorFilter()
			: base(false)
		{
		}

		public override IEnumerable<IXbrlFact> Filter(IEnumerable<IXbrlFact> c, AspectCoveringContext _, FactFilteringContext context)
		{
			return context.Document.FilingIndicators;
		}
	}
}
