using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Essbase
{
    /// <summary>
    /// Represents a cache of member items. Uses item's DisplayLabel as a key.
    /// </summary>
    public sealed class CustomMemberItemCache : IReadOnlyList<CustomMemberItem>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CustomMemberItemCache));

        /// <summary>
        /// Every added item lands here in insertion order, including those with blank labels that
        /// never reach the label index.
        /// </summary>
        private readonly IList<CustomMemberItem> _items = new List<CustomMemberItem>();
        /// <summary>
        /// Case-insensitive keys, so lookups ignore case; each key holds all items sharing that
        /// label, first added first.
        /// </summary>
        private readonly IDictionary<string, ICollection<CustomMemberItem>> _itemsByDisplayName = new Dictionary<string, ICollection<CustomMemberItem>>(StringComparer.OrdinalIgnoreCase);

        public CustomMemberItemCache()
        {
        }

        /// <summary>
        /// Adds in enumeration order, so for duplicate labels the earliest item is what
        /// TryGetByDisplayLabel returns.
        /// </summary>
        public CustomMemberItemCache(IEnumerable<CustomMemberItem> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Adds the specified item to the cache.
        /// Uses item's DisplayLabel as a key.
        /// If the cache already contains an item with the same key - adds the item under that key and logs a warning.
        /// </summary>
        public void Add(CustomMemberItem item)
        {
            // Appended before the key check so blank-labelled items still count and enumerate.
            _items.Add(item);

            var displayLabelKey = item.MemberInfo.DisplayLabel?.ToLower();

            // Null or whitespace labels are kept in the list but cannot be found by label.
            if (string.IsNullOrWhiteSpace(displayLabelKey))
            {
                return;
            }

            if (_itemsByDisplayName.TryGetValue(displayLabelKey, out var similarMembers))
            {
                // Duplicates are kept rather than rejected; the warning lists every member now
                // under the key.
                similarMembers.Add(item);

                Log.Warn($"Item with key={displayLabelKey} already presents in the cache.");

                foreach (var member in similarMembers.Select((i) => i.MemberInfo))
                {
                    Log.Warn($@"Member: displayLabel={member.DisplayLabel}, alias={member.Alias}, level={member.Level}, childrenCount={member.ChildNodesCount}");
                }
            }
            else
            {
                _itemsByDisplayName.Add(displayLabelKey, new List<CustomMemberItem> { item });
            }
        }

        /// <summary>
        /// If cache has an item with the specified DisplayLabel returns it, otherwise - null.
        /// </summary>
        public CustomMemberItem TryGetByDisplayLabel(string displayLabel)
        {
            if (string.IsNullOrWhiteSpace(displayLabel))
            {
                return null;
            }

            if (_itemsByDisplayName.TryGetValue(displayLabel, out var items))
            {
                // A key only exists once it holds an item, so First never throws here.
                return items.First();
            }

            return null;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the cache.
        /// </summary>
        /// <returns>An enumerator that iterates through the cache.</returns>
        public IEnumerator<CustomMemberItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _items.Count;

        public CustomMemberItem this[int index] => _items[index];
    }
}
