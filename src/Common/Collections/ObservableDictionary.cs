/*
 * Wraps a Dictionary and raises CollectionChanged after each change, with KeyValuePair items in
 * the event args. Writes to a single key report Add, Replace or Remove with the affected pair.
 * Clear and Inject report only Reset, so listeners must then re-read the whole dictionary. Reads,
 * Keys, Values and enumeration pass straight through to the inner dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Common.Collections
{
    /// <summary>
    /// A dictionary that reports each added, replaced and removed pair; clearing it, and injecting
    /// many pairs at once, report a reset.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IObservableDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public TValue this[TKey key]
        {
            get => _dictionary[key];
            set
            {
                // An existing key raises Replace carrying the new and the old pair: this[k] = 2
                // over 1 reports new (k, 2) and old (k, 1). An absent key goes through Add and
                // reports Add.
                if (_dictionary.TryGetValue(key, out var oldValue))
                {
                    _dictionary[key] = value;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue)));
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        public ICollection<TKey> Keys => _dictionary.Keys;

        public ICollection<TValue> Values => _dictionary.Values;

        public int Count => _dictionary.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a duplicate key before any event is raised, so listeners
            // never see a failed add.
            _dictionary.Add(key, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool Remove(TKey key)
        {
            // Looks the value up first so the Remove event can carry the removed pair; a missing
            // key returns false and raises no event.
            if (!_dictionary.TryGetValue(key, out var value))
            {
                return false;
            }

            _dictionary.Remove(key);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
            return true;
        }

        /// <summary>
        /// Removes only when both key and value match, comparing the value by default equality; a
        /// key holding a different value is left in place and false is returned.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public void Clear()
        {
            _dictionary.Clear();
            // Raises Reset even when the dictionary was already empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Adds or overwrites each pair.
        /// </summary>
        public void Inject(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            // Snapshots the pairs before writing. For repeated keys the later pair wins. A single
            // Reset is raised even for empty input, and no per-pair Add or Replace is reported.
            foreach (var pair in pairs.ToList())
            {
                _dictionary[pair.Key] = pair.Value;
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool ContainsKey(TKey key) => _dictionary.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => _dictionary.TryGetValue(key, out value);

        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Contains(item);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).CopyTo(array, arrayIndex);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e) => CollectionChanged?.Invoke(this, e);
    }
}
