/*
 * Item collection that can carry several lookup indexes, each built from a key selector and kept
 * under a caller-chosen Guid. GetItem returns one item for a key and GetItems returns a
 * collection; ObjectIndexType picks the kind of index.
 */
#region Usings

using System;
using System.Collections.Generic;

#endregion

namespace Common.Collections
{
    public interface IIndexedCollection<T>
    {
        void Add(T item);

        void AddRange(IEnumerable<T> items);

        void Remove(T item);

        void RemoveRange(IEnumerable<T> items);

        bool IsEmpty { get; }

        void Clear();

        /// <summary>
        /// The Guid is the handle later passed to GetItem, GetItems and RemoveIndex.
        /// </summary>
        void CreateIndex<TKey>(Guid indexId, Func<T, TKey> keyFunc, ObjectIndexType indexType);

        void RemoveIndex(Guid indexId);

        IReadOnlyCollection<T> GetItems();

        T GetItem<TKey>(Guid indexId, TKey key);

        IReadOnlyCollection<T> GetItems<TKey>(Guid indexId, TKey key);
    }
}
