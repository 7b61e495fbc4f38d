/*
 * Internal index contracts. The base one only changes contents, and the keyed one adds GetValue
 * for a single item and GetValues for every item under a key. The base is contravariant in the
 * item type.
 */
#region Usings

using System.Collections.Generic;

#endregion

namespace Common
{
    internal interface IObjectIndex<in T>
    {
        void Add(T item);

        void AddRange(IEnumerable<T> items);

        void Remove(T item);

        void RemoveRange(IEnumerable<T> items);

        void Clear();
    }

    internal interface IObjectIndex<in TKey, T> : IObjectIndex<T>
    {
        T GetValue(TKey key);

        IReadOnlyCollection<T> GetValues(TKey key);
    }
}
