/*
 * Dictionary lookups that return null for a missing key, and adds that skip keys already present.
 */
using System.Collections.Generic;

namespace Common.Extensions {
    public static class DictionaryExtensions {
        /// <summary>
        /// A missing key and a key stored with a null value both return null.
        /// </summary>
        public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
            where TValue : class =>
            dictionary.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// When the key already exists, its old value is kept and the ArgumentException that Add
        /// would throw is avoided.
        /// </summary>
        public static void AddIfDoesNotContain<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) {
            if (dictionary.ContainsKey(key)) {
                return;
            }

            dictionary.Add(key, value);
        }
    }
}
