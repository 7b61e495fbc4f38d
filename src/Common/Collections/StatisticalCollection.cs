/*
 * Keeps a multiset: each distinct value with the number of times it was added, plus a set of the
 * distinct values. The count dictionary and the Values set use the same comparer. Every add or
 * remove updates both together, so Values tracks the dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;


namespace Common.Collections
{
    public sealed class StatisticalCollection<T>
    {
        private readonly IDictionary<T, int> _usagesByValue;

        public StatisticalCollection(IEqualityComparer<T> comparer)
            : this(Enumerable.Empty<T>(), comparer)
        {
        }

        public StatisticalCollection(IEnumerable<T> values)
            : this(values, EqualityComparer<T>.Default)
        {
        }

        public StatisticalCollection(IEnumerable<T> values, IEqualityComparer<T> comparer)
        {
            Ensure.That(values, nameof(values)).IsNotNull();

            // Groups equal values and stores each group's size, so [a, a, b] gives a:2 and b:1.
            _usagesByValue = values.GroupBy(v => v, comparer).ToDictionary(g => g.Key, g => g.Count(), comparer);
            Values = new HashSet<T>(_usagesByValue.Keys, comparer);
        }

        public HashSet<T> Values { get; }

        public bool Any()
        {
            return Values.Any();
        }

        public void UnionWith(StatisticalCollection<T> collection)
        {
            foreach (var (value, count) in collection._usagesByValue)
            {
                Add(value, count);
            }
        }

        public void Add(T value)
        {
            Add(value, 1);
        }

        /// <summary>
        /// Decrements the count and drops the value from both structures once its count would reach
        /// zero. Unknown values are ignored, and starting from a:2, two removals leave a absent.
        /// </summary>
        public void Remove(T value)
        {
            if (!_usagesByValue.TryGetValue(value, out var usageCount))
            {
                return;
            }

            if (usageCount == 1)
            {
                Values.Remove(value);
                _usagesByValue.Remove(value);
            }
            else
            {
                _usagesByValue[value] = --usageCount;
            }
        }

        /// <summary>
        /// UnionWith relies on this to add whole counts, so merging a:2 into a:1 gives a:3.
        /// </summary>
        private void Add(T value, int usageCount)
        {
            if (_usagesByValue.TryGetValue(value, out var oldUsageCount))
            {
                _usagesByValue[value] = oldUsageCount + usageCount;
            }
            else
            {
                Values.Add(value);
                _usagesByValue.Add(value, usageCount);
            }
        }
    }
}
