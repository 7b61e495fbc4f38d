/*
 * Holds a set of items and any number of secondary indices over them, each registered under a Guid
 * and built from a key function as a DictionaryObjectIndex or a LookupObjectIndex. Every add,
 * remove and clear is applied first to the item set and then to every registered index, so the
 * indices stay in step with the set. A new index is filled from the items already present, and
 * lookups go through the index whose id and key type both match.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace Common.Collections
{
    public class IndexedCollection<T> : IIndexedCollection<T>
    {
        /// <summary>
        /// Only the keys are read, so this dictionary serves as a set of items; a null item throws
        /// here because ConcurrentDictionary rejects null keys.
        /// </summary>
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();
        private readonly IDictionary<Guid, IObjectIndex<T>> _objectIndices = new Dictionary<Guid, IObjectIndex<T>>();

        public void Add(T item)
        {
            // Re-adding an item already in the set leaves the set unchanged but still passes the
            // item to each index.
            _items[item] = 1;
            AddItemToIndices(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            // Materializes the sequence once so it can be walked for the set and again for every
            // index.
            IList<T> itemsList = items as IList<T> ?? items.ToList();

            foreach (T item in itemsList)
            {
                _items[item] = 1;
            }

            AddItemsToIndices(itemsList);
        }

        public void Remove(T item)
        {
            _items.TryRemove(item, out _);
            RemoveItemFromIndices(item);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            IList<T> itemsList = items as IList<T> ?? items.ToList();

            foreach (T item in itemsList)
            {
                _items.TryRemove(item, out _);
            }

            RemoveItemsFromIndices(itemsList);
        }

        public bool IsEmpty => _items.Count == 0;

        public void Clear()
        {
            _items.Clear();
            ClearIndices();
        }

        public void CreateIndex<TKey>(Guid indexId, Func<T, TKey> keyFunc, ObjectIndexType indexType)
        {
            if (_objectIndices.ContainsKey(indexId))
                throw new InvalidOperationException($"Index with such id has been already created: {indexId}");

            // Any index type other than Dictionary yields a lookup index.
            IObjectIndex<T> index = indexType == ObjectIndexType.Dictionary
                ? (IObjectIndex<T>)new DictionaryObjectIndex<TKey, T>(keyFunc)
                : new LookupObjectIndex<TKey, T>(keyFunc);

            // Keys returns a snapshot of the current items, so the new index starts with
            // everything already added.
            index.AddRange(_items.Keys);

            _objectIndices[indexId] = index;
        }

        public void RemoveIndex(Guid indexId)
        {
            if (!_objectIndices.ContainsKey(indexId))
                throw new InvalidOperationException($"No such index: {indexId}");

            _objectIndices.Remove(indexId);
        }

        public IReadOnlyCollection<T> GetItems() => _items.Keys.ToList();

        public T GetItem<TKey>(Guid indexId, TKey key)
        {
            IObjectIndex<TKey, T> index = GetIndex<TKey>(indexId);

            if (index == null)
                throw new InvalidOperationException($"No such index: {indexId}");

            return index.GetValue(key);
        }

        public IReadOnlyCollection<T> GetItems<TKey>(Guid indexId, TKey key)
        {
            IObjectIndex<TKey, T> index = GetIndex<TKey>(indexId);

            if (index == null)
                throw new InvalidOperationException($"No such index: {indexId}");

            return index.GetValues(key);
        }

        private void AddItemToIndices(T item)
        {
            foreach (IObjectIndex<T> index in _objectIndices.Values)
            {
                index.Add(item);
            }
        }

        private void AddItemsToIndices(IEnumerable<T> items)
        {
            IList<T> itemsList = items as IList<T> ?? items.ToList();

            foreach (IObjectIndex<T> index in _objectIndices.Values)
            {
                index.AddRange(itemsList);
            }
        }

        private void RemoveItemFromIndices(T item)
        {
            foreach (IObjectIndex<T> index in _objectIndices.Values)
            {
                index.Remove(item);
            }
        }

        private void RemoveItemsFromIndices(IEnumerable<T> items)
        {
            IList<T> itemsList = items as IList<T> ?? items.ToList();

            foreach (IObjectIndex<T> index in _objectIndices.Values)
            {
                index.RemoveRange(itemsList);
            }
        }

        private void ClearIndices()
        {
            foreach (IObjectIndex<T> index in _objectIndices.Values)
            {
                index.Clear();
            }
        }

        /// <summary>
        /// Returns null both when the id is unknown and when the index was created with a different
        /// key type, because the as cast then fails. GetItem and GetItems turn either case into the
        /// same InvalidOperationException.
        /// </summary>
        private IObjectIndex<TKey, T> GetIndex<TKey>(Guid indexId) =>
            _objectIndices.TryGetValue(indexId, out IObjectIndex<T> index)
                ? index as IObjectIndex<TKey, T>
                : null;
    }
}
