/*
 * Indexes items under a key computed by the supplied delegate and allows many items per key by
 * keeping a HashSet for each key. _count tracks the total number of items across all sets.
 * RemoveRange uses it to choose between removing items one at a time and rebuilding the whole
 * index. Add skips null keys, and lookups with a null or unknown key return a shared empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Collections
{
    internal sealed class LookupObjectIndex<TKey, TValue> : IObjectIndex<TKey, TValue>
    {
        private const double RebuildThreshold = 0.2;
        private static readonly IReadOnlyCollection<TValue> NoValues = new List<TValue>();

        private readonly Func<TValue, TKey> _keyFunc;
        private readonly IDictionary<TKey, ISet<TValue>> _index = new Dictionary<TKey, ISet<TValue>>();

        private int _count;

        public LookupObjectIndex(Func<TValue, TKey> keyFunc)
        {
            _keyFunc = keyFunc;
        }

        public void Add(TValue item)
        {
            TKey key = _keyFunc(item);

            if (key == null)
            {
                return;
            }

            ISet<TValue> itemCollection;

            if (_index.TryGetValue(key, out itemCollection))
            {
                // The same item added twice under the same key is ignored, so _count grows only
                // for items the set accepts.
                if (!itemCollection.Add(item))
                {
                    return;
                }

                _count++;
            }
            else
            {
                _index[key] = new HashSet<TValue> { item };
                _count++;
            }
        }

        public void AddRange(IEnumerable<TValue> items)
        {
            foreach (TValue item in items)
            {
                this.Add(item);
            }
        }

        public void Remove(TValue item)
        {
            // The key is not recomputed from the item, so this scans every key for the first set
            // that contains it.
            ISet<TValue> itemCollection = _index.FirstOrDefault(x => x.Value.Contains(item)).Value;

            if (itemCollection == null || !itemCollection.Remove(item))
            {
                return;
            }

            _count--;
        }

        public void RemoveRange(IEnumerable<TValue> items)
        {
            // Materializes the input once so that it can be both counted and enumerated.
            IReadOnlyCollection<TValue> itemCollection = items as IReadOnlyCollection<TValue> ?? items.ToList();

            // Rebuilds when the share being removed exceeds RebuildThreshold. With 100 indexed
            // items, removing 30 gives 0.3 and rebuilds, while removing 20 gives exactly 0.2 and
            // goes item by item.
            if (ShouldUseRebuildStrategy(itemCollection))
            {
                // The survivors are gathered before Clear and then re-added through Add, so their
                // keys are recomputed and _count is rebuilt from zero.
                List<TValue> values = _index.Values.SelectMany(i => i)
                                                   .Except(itemCollection)
                                                   .ToList();
                this.Clear();
                this.AddRange(values);

                return;
            }

            foreach (TValue item in itemCollection)
            {
                this.Remove(item);
            }
        }

        public void Clear()
        {
            _index.Clear();
            _count = 0;
        }

        public TValue GetValue(TKey key)
        {
            return this.GetValues(key).FirstOrDefault();
        }

        public IReadOnlyCollection<TValue> GetValues(TKey key)
        {
            if (key == null)
            {
                return NoValues;
            }

            ISet<TValue> values;

            if (!_index.TryGetValue(key, out values))
            {
                return NoValues;
            }

            // Returns the live set, not a copy, so later Add and Remove calls show through to
            // callers.
            return (IReadOnlyCollection<TValue>)values;
        }

        private bool ShouldUseRebuildStrategy(IReadOnlyCollection<TValue> itemCollection)
        {
            return ((double)itemCollection.Count / _count) > RebuildThreshold;
        }
    }
}
