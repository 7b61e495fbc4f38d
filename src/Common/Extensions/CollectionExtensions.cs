/*
 * Extension methods that let callers test collections and dictionaries for emptiness and add or
 * remove many items in one call. Each method works directly on the collection it is given and
 * loops over the supplied items. The removal helpers first gather their targets and only then
 * remove them, so the collection is never changed while it is being enumerated.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Common.Extensions {
    public static class CollectionExtensions {
        public static bool IsEmpty<T>(this IReadOnlyCollection<T> collection) => collection.Count == 0;

        public static bool IsNotEmpty<T>(this IReadOnlyCollection<T> collection) => collection.Count != 0;

        public static bool IsEmpty<TKey, TValue>(this IDictionary<TKey, TValue> collection) => collection.Count == 0;

        public static bool IsNotEmpty<TKey, TValue>(this IDictionary<TKey, TValue> collection) => collection.Count != 0;

        /// <summary>
        /// Dictionary implements both IReadOnlyCollection and IDictionary, so a call on a
        /// Dictionary would be ambiguous between the two overloads above without these exact-type
        /// overloads.
        /// </summary>
        public static bool IsEmpty<TKey, TValue>(this Dictionary<TKey, TValue> collection) => collection.Count == 0;

        public static bool IsNotEmpty<TKey, TValue>(this Dictionary<TKey, TValue> collection) => collection.Count != 0;

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> itemsToAdd) {
            foreach (var item in itemsToAdd) {
                collection.Add(item);
            }
        }
        
        /// <summary>
        /// The bool result of TryAdd is discarded, so an item the collection rejects is skipped
        /// without any error.
        /// </summary>
        public static void AddRange<T>(this IProducerConsumerCollection<T> collection, IEnumerable<T> itemsToAdd) {
            foreach (var item in itemsToAdd) {
                collection.TryAdd(item);
            }
        }

        public static void RemoveAll<T>(this ICollection<T> collection, Predicate<T> match) {
            // ToList takes a snapshot of the matches before anything is removed, which avoids
            // changing the collection while Where is still enumerating it.
            collection.Where(x => match(x)).ToList().ForEach(x => collection.Remove(x));
        }

        /// <summary>
        /// Positions follow enumeration order, and the items found at them are then removed by
        /// value. For example, ["a","b","c"] with indices {0,2} removes "a" and "c".
        /// </summary>
        public static void RemoveAt<T>(this ICollection<T> collection, IEnumerable<int> indices) => collection.RemoveRange(GetItemsByIndices(collection, indices));

        public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> itemsToRemove) {
            foreach (var item in itemsToRemove) {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Every element checks whether its position appears in indices, so indices outside the
        /// collection's range are ignored.
        /// </summary>
        private static IEnumerable<T> GetItemsByIndices<T>(IEnumerable<T> collection, IEnumerable<int> indices)
            => collection.Where((item, index) => indices.Contains(index)).ToReadOnly();
    }
}
