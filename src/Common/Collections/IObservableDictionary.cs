/*
 * Dictionary that raises collection-changed events and takes many key-value pairs at once through
 * Inject.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Common.Collections
{
    public interface IObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged
    {
        void Inject(IEnumerable<KeyValuePair<TKey, TValue>> pairs);
    }

}
