namespace Common.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Collections;

    /// <summary>
    ///    Extensions for facilitating easy management of value-by-key caches..
    /// </summary>
    public static class CacheExtensions
    {
        #region Public Methods

        /// <summary>
        ///     Adds a value to a cache of values for a given key.
        /// </summary>
        /// <typeparam name="TKey">    Type of the key. </typeparam>
        /// <typeparam name="TValue">  Type of the value. </typeparam>
        /// <param name="valuesByKey"> The values by key. </param>
        /// <param name="key">         The key. </param>
        /// <param name="value">       The value. </param>
        public static void AddToCache<TKey, TValue>(
            this IDictionary<TKey, StatisticalCollection<TValue>> valuesByKey,
            TKey key,
            TValue value)
        {
            // Uses the default equality of TValue for the per-key collection.
            AddToCache(valuesByKey, key, value, EqualityComparer<TValue>.Default);
        }

        /// <summary>
        ///     Adds a value to a cache of values for a given key.
        /// </summary>
        /// <typeparam name="TKey">       Type of the key. </typeparam>
        /// <typeparam name="TValue">     Type of the value. </typeparam>
        /// <param name="valuesByKey">    The values by key. </param>
        /// <param name="key">            The key. </param>
        /// <param name="value">          The value. </param>
        /// <param name="valueComparer">  The value comparer. </param>
        public static void AddToCache<TKey, TValue>(
            this IDictionary<TKey, StatisticalCollection<TValue>> valuesByKey,
            TKey key,
            TValue value,
            IEqualityComparer<TValue> valueComparer)
        {
            // The per-key collection is created lazily with the given comparer. The comparer only
            // takes effect when the key is first added, and a later call cannot change it.
            if (!valuesByKey.TryGetValue(key, out var valuesForKey))
            {
                valuesByKey.Add(key, valuesForKey = new StatisticalCollection<TValue>(valueComparer));
            }

            valuesForKey.Add(value);
        }

        /// <summary>
        ///     Updates a key/value in the cache replacing the existing key/value for the given key.
        /// </summary>
        /// <typeparam name="TKey">       Type of the key. </typeparam>
        /// <typeparam name="TValue">     Type of the value. </typeparam>
        /// <param name="valuesByKey">    The values by key. </param>
        /// <param name="oldKey">         The old key. </param>
        /// <param name="oldValue">       The old value. </param>
        /// <param name="newKey">         The new key. </param>
        /// <param name="newValue">       The new value. </param>
        public static void UpdateCache<TKey, TValue>(
            this IDictionary<TKey, StatisticalCollection<TValue>> valuesByKey,
            TKey oldKey,
            TValue oldValue,
            TKey newKey,
            TValue newValue)
        {
            UpdateCache(
               valuesByKey,
               oldKey,
               oldValue,
               newKey,
               newValue,
               EqualityComparer<TValue>.Default);
        }

        /// <summary>
        ///     Updates a key/value in the cache replacing the existing key/value for the given key.
        /// </summary>
        /// <typeparam name="TKey">       Type of the key. </typeparam>
        /// <typeparam name="TValue">     Type of the value. </typeparam>
        /// <param name="valuesByKey">    The values by key. </param>
        /// <param name="oldKey">         The old key. </param>
        /// <param name="oldValue">       The old value. </param>
        /// <param name="newKey">         The new key. </param>
        /// <param name="newValue">       The new value. </param>
        /// <param name="valueComparer">  The value comparer. </param>
        public static void UpdateCache<TKey, TValue>(
            this IDictionary<TKey, StatisticalCollection<TValue>> valuesByKey,
            TKey oldKey,
            TValue oldValue,
            TKey newKey,
            TValue newValue,
            IEqualityComparer<TValue> valueComparer)
        {
            // The removal runs first, so the new value lands correctly even when oldKey equals
            // newKey. If the old pair is missing, this acts as a plain add.
            valuesByKey.RemoveFromCache(oldKey, oldValue);
            // When the old key was removed and re-created here, the new collection gets this
            // comparer.
            valuesByKey.AddToCache(newKey, newValue, valueComparer);
        }

        /// <summary>
        ///     Removes a value from the cache for a given key.
        /// </summary>
        /// <typeparam name="TKey">       Type of the key. </typeparam>
        /// <typeparam name="TValue">     Type of the value. </typeparam>
        /// <param name="valuesByKey">    The values by key. </param>
        /// <param name="key">            The key. </param>
        /// <param name="value">          The value. </param>
        public static void RemoveFromCache<TKey, TValue>(
            this IDictionary<TKey, StatisticalCollection<TValue>> valuesByKey,
            TKey key,
            TValue value)
        {
            if (!valuesByKey.TryGetValue(key, out var valuesForKey))
            {
                return;
            }

            // Only one occurrence of the value is removed. A missing value is ignored.
            valuesForKey.Remove(value);

            if (valuesForKey.Any())
            {
                return;
            }
            
            // A key whose collection becomes empty is dropped, so the map never keeps empty
            // collections.
            valuesByKey.Remove(key);
        }

        /// <summary>
        ///     Adds a value to a cache of values for a given key.
        /// </summary>
        /// <typeparam name="TKey">    Type of the key. </typeparam>
        /// <typeparam name="TValue">  Type of the value. </typeparam>
        /// <param name="valuesByKey"> The values by key. </param>
        /// <param name="key">         The key. </param>
        /// <param name="value">       The value. </param>
        public static void AddToCache<TKey, TValue>(
            this IDictionary<TKey, List<TValue>> valuesByKey,
            TKey key,
            TValue value)
        {
            if (!valuesByKey.TryGetValue(key, out var valuesForKey))
            {
                // Duplicates are allowed, and values keep the order in which they were added.
                valuesByKey.Add(key, valuesForKey = new List<TValue>());
            }

            valuesForKey.Add(value);
        }

        /// <summary>
        ///     Updates a key/value in the cache replacing the existing key/value for the given key.
        /// </summary>
        /// <typeparam name="TKey">       Type of the key. </typeparam>
        /// <typeparam name="TValue">     Type of the value. </typeparam>
        /// <param name="valuesByKey">    The values by key. </param>
        /// <param name="oldKey">         The old key. </param>
        /// <param name="oldValue">       The old value. </param>
        /// <param name="newKey">         The new key. </param>
        /// <param name="newValue">       The new value. </param>
        public static void UpdateCache<TKey, TValue>(
            this IDictionary<TKey, List<TValue>> valuesByKey,
            TKey oldKey,
            TValue oldValue,
            TKey newKey,
            TValue newValue)
        {
            // The removal runs first for the same reason as the StatisticalCollection overload.
            valuesByKey.RemoveFromCache(oldKey, oldValue);
            valuesByKey.AddToCache(newKey, newValue);
        }

        /// <summary>
        ///     Removes a value from the cache for a given key.
        /// </summary>
        /// <typeparam name="TKey">       Type of the key. </typeparam>
        /// <typeparam name="TValue">     Type of the value. </typeparam>
        /// <param name="valuesByKey">    The values by key. </param>
        /// <param name="key">            The key. </param>
        /// <param name="value">          The value. </param>
        public static void RemoveFromCache<TKey, TValue>(
            this IDictionary<TKey, List<TValue>> valuesByKey,
            TKey key,
            TValue value)
        {
            if (!valuesByKey.TryGetValue(key, out var valuesForKey))
            {
                return;
            }

            // Only the first equal element is removed.
            valuesForKey.Remove(value);

            if (valuesForKey.Any())
            {
                return;
            }

            // The key is removed once its list is empty, which keeps the cache free of empty
            // lists.
            valuesByKey.Remove(key);
        }

        #endregion
    }
}
