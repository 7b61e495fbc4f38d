/*
 * Holds a sequence of values, materialised once with ToList so Values can be counted and
 * enumerated again without rerunning the source query.
 */
using System.Collections.Generic;
using System.Linq;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal sealed class FactValueSet : FactValueBase
	{
		public FactValueSet(IEnumerable<FactValueBase> values)
		{
			Values = values.ToList();
		}

		public IEnumerable<FactValueBase> Values { get; }
	}
}
