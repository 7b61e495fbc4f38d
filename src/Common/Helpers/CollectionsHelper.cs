namespace Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public static class CollectionsHelper
    {
        public static IDictionary<TKey, TValue> Clone<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary)
            where TKey : ICloneable where TValue : ICloneable
        {
            // Both the keys and the values are cloned, so the result shares no key or value
            // objects with the source.
            return dictionary.Keys.ToDictionary(key => (TKey)key.Clone(), key => (TValue)dictionary[key].Clone());
        }

        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var comparer = new Comparer<T>(comparison);
            var sorted = collection
                .OrderBy(x => x, comparer)
                .ToList();

            // The items are moved into their places one at a time, so observers see Move events
            // instead of a reset. If the collection holds equal duplicates, IndexOf finds the
            // first one that has not yet been placed.
            for (int i = 0; i < sorted.Count; i++)
                collection.Move(collection.Skip(i).ToList().IndexOf(sorted[i]) + i, i);
        }

        private class Comparer<T> : IComparer<T>
        {
            private readonly Comparison<T> _comparison;

            public Comparer(Comparison<T> comparison)
            {
                _comparison = comparison;
            }

            public int Compare(T x, T y)
            {
                return _comparison(x, y);
            }
        }

        public static IEnumerable<T> Concat<T>(params IEnumerable<T>[] enumerables)
        {
            return enumerables.SelectMany(x => x);
        }
    }
}
