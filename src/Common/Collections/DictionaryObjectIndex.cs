/*
 * Indexes items by a key that the supplied delegate computes from each item, keeping at most one
 * item per key. Add skips items whose key is null, and lookups with a null or absent key yield the
 * default value. Removal works by item value rather than by key, so it scans the whole dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Collections
{
    internal sealed class DictionaryObjectIndex<TKey, TValue> : IObjectIndex<TKey, TValue>
    {
        private readonly Func<TValue, TKey> _keyFunc;
        private readonly IDictionary<TKey, TValue> _index = new Dictionary<TKey, TValue>();

        public DictionaryObjectIndex(Func<TValue, TKey> keyFunc)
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

            try
            {
                _index.Add(key, item);
            }
            catch (ArgumentException)
            {
                // A second item with an equal key is rejected, and the first item stays indexed;
                // the dictionary's ArgumentException becomes an InvalidOperationException that
                // names the key.
                throw new InvalidOperationException("Item with the given key is already present in index: " + key);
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
            // Linear scan by value equality because the key is not recomputed from the item; an
            // item that is not found leaves no key and nothing is removed.
            List<TKey> keys = _index.Where(kv => Equals(item, kv.Value)).Select(kv => kv.Key).Take(1).ToList();

            if (keys.Count == 0)
            {
                return;
            }

            _index.Remove(keys[0]);
        }

        public void RemoveRange(IEnumerable<TValue> items)
        {
            HashSet<TValue> itemSet = new HashSet<TValue>(items);

            // Keys are collected with ToList before removing, because a Dictionary cannot be
            // changed while it is being enumerated; the HashSet makes each membership check
            // constant time.
            foreach (TKey key in _index.Where(kv => itemSet.Contains(kv.Value)).Select(kv => kv.Key).ToList())
            {
                _index.Remove(key);
            }
        }

        public void Clear()
        {
            _index.Clear();
        }

        public TValue GetValue(TKey key)
        {
            if (key == null)
            {
                return default(TValue);
            }

            TValue item;
            _index.TryGetValue(key, out item);

            return item;
        }

        public IReadOnlyCollection<TValue> GetValues(TKey key)
        {
            TValue item = GetValue(key);
            // Wraps the single hit in a one-element array, or returns an empty list when GetValue
            // gave null.
            return item != null ? (IReadOnlyCollection<TValue>)new[] { item } : Enumerable.Empty<TValue>().ToList();
        }
    }
}
