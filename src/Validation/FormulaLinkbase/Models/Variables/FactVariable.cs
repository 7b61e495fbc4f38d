/*
 * A named fact variable with its filters and optional fallback text. Filters are snapshotted at
 * construction and split on demand into two lists by IsExternallyDependent. Equality and hashing
 * use only the name, and Equals throws on null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Validation.FormulaLinkbase.Models.Filters;
using Common.Extensions;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Variables
{
	internal sealed class FactVariable : VariableBase
	{
		private readonly IEnumerable<FactFilterBase>    _filters;
		/// <summary>
		/// Where runs on each call, so callers get a fresh lazy sequence every time.
		/// </summary>
		public           IEnumerable<FactFilterBase>    GetDeterminedFilters() => _filters.Where(x => !x.IsExternallyDependent);
		public           IEnumerable<FactFilterBase>    GetExternallyDependentFilters() => _filters.Where(x => x.IsExternallyDependent);
		public           Option<string>                 FallbackValue { get; }

		public FactVariable(string    name,
							IEnumerable<FactFilterBase>    filters,
							Option<string> fallbackValue,
							bool shouldBindFactsAsSequence = false)
			: base(name, shouldBindFactsAsSequence)
		{
			_filters = filters.ToReadOnly();
			FallbackValue = fallbackValue;
		}

		public override Int32 GetHashCode() => Name.GetHashCode();

		public override Boolean Equals(Object obj)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			return (obj as FactVariable)?.Name == Name;
		}
	}
}
