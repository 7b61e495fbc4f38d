/*
 * Builds a read-only set of named ranges keyed by name regardless of letter case, so lookups and
 * the count work on distinct names. The constructor feeds each range through Add, TryGet reads the
 * same dictionary, and enumeration yields the stored values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Common.Collections
{
    public sealed class CustomNamedRangeCollection : IReadOnlyCollection<CustomNamedRange>
    {
        public static CustomNamedRangeCollection Empty { get; } = Create(Enumerable.Empty<CustomNamedRange>());

        public static CustomNamedRangeCollection Create(IEnumerable<CustomNamedRange> namedRanges)
        {
            return new CustomNamedRangeCollection(namedRanges);
        }

        private readonly IDictionary<string, CustomNamedRange> _namedRangeByName = new Dictionary<string, CustomNamedRange>(StringComparer.OrdinalIgnoreCase);

        public CustomNamedRangeCollection(IEnumerable<CustomNamedRange> namedRanges)
        {
            foreach (var namedRange in namedRanges)
            {
                Add(namedRange);
            }
        }

        public int Count => _namedRangeByName.Count;

        public bool TryGet(string name, out CustomNamedRange namedRange)
        {
            return _namedRangeByName.TryGetValue(name, out namedRange);
        }

        public IEnumerator<CustomNamedRange> GetEnumerator()
        {
            return _namedRangeByName.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Assigning through the indexer lets a later range replace an earlier one of the same name
        /// under the ordinal ignore-case comparer: adding "Total" and then "TOTAL" leaves one
        /// entry, which holds the second.
        /// </summary>
        private void Add(CustomNamedRange namedRange)
        {
            _namedRangeByName[namedRange.Name] = namedRange;
        }
    }
}
