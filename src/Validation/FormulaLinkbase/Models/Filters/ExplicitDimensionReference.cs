/*
 * Describes an explicit dimension and the members it is restricted to. An empty member list means
 * the reference covers the whole dimension.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Validation.FormulaLinkbase.Models.Filters
{
	internal sealed class ExplicitDimensionReference
	{
		public ExplicitDimensionReference(string dimension, IEnumerable<string> members)
		{
			Dimension = dimension;
			Members = members.ToReadOnly();
			// Worked out once from Members; for example, the dimension-only constructor always
			// gives true.
			DoesReferenceWholeDimension = !Members.Any();
		}

		public ExplicitDimensionReference(string dimension)
			: this(dimension, Enumerable.Empty<string>())
		{
		}

		public string Dimension { get; }

		public IReadOnlyCollection<string> Members { get; }

		public bool DoesReferenceWholeDimension { get; }
	}
}
