/*
 * Thread-safe cache of dimension trees keyed by dimension type plus custom dimension name. Each
 * tree is built on first request by a caller-supplied factory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Data
{
    public class DimensionTreeCache
    {
        private readonly ConcurrentDictionary<Tuple<NetSuiteDimensionType, String>, IReadOnlyCollection<object>> _dimensionTreesByType =
            new ConcurrentDictionary<Tuple<NetSuiteDimensionType, String>, IReadOnlyCollection<object>>();

        public IReadOnlyCollection<object> GetOrAddTree(NetSuiteDimensionType netSuiteDimensionType, string customDimensionUniqueName, Func<NetSuiteDimensionType, string, IReadOnlyCollection<object>> dimensionTreeFactory)
        {
            Ensure.That(dimensionTreeFactory, nameof(dimensionTreeFactory)).IsNotNull();
            var key = Tuple.Create(netSuiteDimensionType, customDimensionUniqueName);
            // Tuple keys compare by value, so equal type and name pairs hit the same entry, and a
            // null name is a valid key. Under concurrent calls the factory may run more than once,
            // but only one result is stored and returned.
            return _dimensionTreesByType.GetOrAdd(key, (tt) => dimensionTreeFactory(tt.Item1, tt.Item2));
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
