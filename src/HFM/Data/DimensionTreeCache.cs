/*
 * Caches dimension trees keyed by dimension type plus custom dimension name. A missing tree is
 * built by a factory the caller supplies. The cache can be emptied, or filled with the entries of
 * another cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using EnsureThat;
using static HFM.Helpers.Enums;
using Common.Extensions;

namespace HFM.Data
{
	public class DimensionTreeCache
	{
		private readonly ConcurrentDictionary<Tuple<HFMDimensionType, string>, IReadOnlyCollection<object>> _dimensionTreesByType = new ConcurrentDictionary<Tuple<HFMDimensionType, string>, IReadOnlyCollection<object>>();

		public IReadOnlyCollection<object> GetOrAddTree(HFMDimensionType hfmDimensionType, string customDimensionUniqueName, Func<HFMDimensionType, string,IReadOnlyCollection<object>> dimensionTreeFactory)
		{
			Ensure.That(dimensionTreeFactory, nameof(dimensionTreeFactory)).IsNotNull();
			// Tuple compares by value, so equal type-and-name pairs, including pairs with a null
			// name, reach the same entry.
			var key = Tuple.Create(hfmDimensionType, customDimensionUniqueName);

			// When threads race on one key, ConcurrentDictionary.GetOrAdd may run the factory more
			// than once, but only one result is stored and every caller gets that stored result.
			return _dimensionTreesByType.GetOrAdd(key, t => dimensionTreeFactory(t.Item1, t.Item2));
		}

		public void Clear()
		{
			_dimensionTreesByType.Clear();
		}

		public void Inject(DimensionTreeCache cache)
		{
			_dimensionTreesByType.AddRange(cache._dimensionTreesByType);
		}
	}
}
