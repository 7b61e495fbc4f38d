/*
 * Stores typed domain items by Id and keeps three secondary indexes in step with that store:
 * display name and element value, each grouped by a (taxonomy, dimension, element) key, and cell
 * code grouped by table id. Every add checks the Id and all three indexes first, and it logs and
 * skips a clashing item instead of throwing, so each stored item appears in every index. Mutations
 * and most reads take _itemsLock. Add, Remove, RemoveRange(items) and Clear raise
 * CollectionChanged after their own lock block ends. Lookups return null or an empty collection
 * for unknown keys; Find is the exception and throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common.Extensions;
using Data.Interfaces;
using log4net;

namespace Data
{
    public sealed class InMemoryTypedDomainItemsRepository : ITypedDomainItemsRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(InMemoryTypedDomainItemsRepository));

        /// <summary>
        /// Primary store. Items, Contains and IsEmpty read only this map, so removing an entry here
        /// without calling RemoveFromIndexes would leave index entries that no longer match any
        /// stored item.
        /// </summary>
        private readonly IDictionary<Guid, ITypedDomainItem> _itemsById
            = new Dictionary<Guid, ITypedDomainItem>();

        /// <summary>
        /// Maps each (taxonomy, dimension, element) key to its items by display name. Within one
        /// key, a display name belongs to at most one item.
        /// </summary>
        private readonly IDictionary<TypedDomainItemKey, IDictionary<string, ITypedDomainItem>> _itemsByDisplayName
            = new Dictionary<TypedDomainItemKey, IDictionary<string, ITypedDomainItem>>();

        /// <summary>
        /// Same grouping as the display-name index, but keyed within a group by the value
        /// GetItemElementValue computes, which can be a dash-joined composite.
        /// </summary>
        private readonly IDictionary<TypedDomainItemKey, IDictionary<string, ITypedDomainItem>> _itemsByElementValue
            = new Dictionary<TypedDomainItemKey, IDictionary<string, ITypedDomainItem>>();

        /// <summary>
        /// Table id to cell code to item. One item can appear under several tables and codes, once
        /// for each entry in its TableCellCodes.
        /// </summary>
        private readonly IDictionary<string, IDictionary<string, ITypedDomainItem>> _itemsByTableIdAndCellCode
            = new Dictionary<string, IDictionary<string, ITypedDomainItem>>();

        /// <summary>
        /// C# lock is reentrant, so Update and RemoveRange(ids) can hold this lock while they call
        /// Add, Remove and RemoveRange, which lock it again.
        /// </summary>
        private readonly object _itemsLock = new object();

        public IReadOnlyCollection<ITypedDomainItem> Items
        {
            get
            {
                // Returns a copy taken under the lock, so callers can enumerate it while other
                // threads change the repository.
                lock (_itemsLock)
                    return _itemsById.Values.ToList();
            }
        }

        public void Add(ITypedDomainItem item)
        {
            lock (_itemsLock)
                AddInner(item);

            RaiseItemsCollectionChanged(NotifyCollectionChangedAction.Add, item);
        }

        public void AddRange(IEnumerable<ITypedDomainItem> items)
        {
            // Materialised once so the sequence is not enumerated twice, once for indexing and
            // once for the event.
            var typedDomainItems = items as IList<ITypedDomainItem> ?? items.ToList();

            lock (_itemsLock)
                foreach (var typedDomainItem in typedDomainItems)
                    AddInner(typedDomainItem);

            // The event lists every passed item, including any that AddInner logged and skipped as
            // clashing.
            RaiseItemsCollectionChanged(NotifyCollectionChangedAction.Add, typedDomainItems);
        }

        public void Remove(Guid id)
        {
            // Find throws InvalidOperationException for an unknown id, so nothing is removed and
            // no event is raised.
            var typedDomainItem = Find(id);
            Remove(typedDomainItem);
        }

        public void Remove(ITypedDomainItem item)
        {
            lock (_itemsLock)
            {
                _itemsById.Remove(item.Id);
                // RemoveFromIndexes uses the item's current display name, element value and cell
                // codes to locate its index entries.
                RemoveFromIndexes(item);
            }

            RaiseItemsCollectionChanged(NotifyCollectionChangedAction.Remove, item);
        }

        public void RemoveRange(IEnumerable<ITypedDomainItem> items)
        {
            var typedDomainItems = items as IList<ITypedDomainItem> ?? items.ToList();

            lock (_itemsLock)
                foreach (var typedDomainItem in typedDomainItems)
                {
                    _itemsById.Remove(typedDomainItem.Id);
                    RemoveFromIndexes(typedDomainItem);
                }

            RaiseItemsCollectionChanged(NotifyCollectionChangedAction.Remove, typedDomainItems);
        }

        public void RemoveRange(IEnumerable<Guid> ids)
        {
            lock (_itemsLock)
            {
                // Find runs for each id as the sequence is enumerated, and an unknown id throws.
                // The outer lock keeps these lookups and the removal together against other
                // threads.
                var itemsToRemove = ids.Select(Find);
                RemoveRange(itemsToRemove);
            }
        }

        public void Update(ITypedDomainItem item)
        {
            lock (_itemsLock)
            {
                // Removes the stored instance found by Id rather than the incoming one, so index
                // entries under the old display name, element value and cell codes are cleared
                // before the new version is indexed. The held lock makes the replace atomic for
                // other threads.
                Remove(TryFind(item.Id) ?? item);
                Add(item);
            }
        }

        public void Clear()
        {
            lock (_itemsLock)
            {
                _itemsById.Clear();
                _itemsByDisplayName.Clear();
                _itemsByElementValue.Clear();
                _itemsByTableIdAndCellCode.Clear();
            }

            // Reset is raised with a null item list, which NotifyCollectionChangedEventArgs
            // requires for that action.
            RaiseItemsCollectionChanged(NotifyCollectionChangedAction.Reset);
        }

        public ITypedDomainItem FindWithoutBlockingAccessToItems(Guid id)
        {
            // Reads without taking _itemsLock, so it does not wait for a writer. Unlike Find, a
            // missing id surfaces as the dictionary's KeyNotFoundException.
            return _itemsById[id];
        }

        public ITypedDomainItem Find(Guid id)
        {
            lock (_itemsLock)
            {
                var item = TryFind(id);
                if (item == null)
                    throw new InvalidOperationException($"TypedDomainItem not found: {id}");

                return item;
            }
        }

        public ITypedDomainItem TryFind(Guid id)
        {
            lock (_itemsLock)
            {
                return _itemsById.ContainsKey(id) ? _itemsById[id] : null;
            }
        }

        public bool Contains(Guid id)
        {
            // Contains and IsEmpty also read without the lock.
            return _itemsById.ContainsKey(id);
        }

        public bool IsEmpty => !_itemsById.Any();

        public IReadOnlyList<ITypedDomainItem> GetItemsByDimesionAndElementName(string taxonomyId, string dimensionName, string elementName)
        {
            // Returns a new list. An unknown key yields an empty list, not null.
            lock (_itemsLock)
                return GetFromItemsByDisplayNameIndex(taxonomyId, dimensionName, elementName).Values.ToList();
        }

        public ITypedDomainItem TryGetItemByElementValue(string taxonomyId, string dimensionName, string elementName, string elementValue)
        {
            lock (_itemsLock)
            {
                ITypedDomainItem item;
                // elementValue must match the computed key. For an item with no ElementValue whose
                // children hold "A" and "B", that key is "A-B".
                return GetFromItemsByElementValueIndex(taxonomyId, dimensionName, elementName).TryGetValue(elementValue, out item) ? item : null;
            }
        }

        public ITypedDomainItem TryGetItemByDisplayName(string taxonomyId, string dimensionName, string elementName, string domainItemDisplayName)
        {
            lock (_itemsLock)
            {
                ITypedDomainItem item;
                return GetFromItemsByDisplayNameIndex(taxonomyId, dimensionName, elementName).TryGetValue(domainItemDisplayName, out item) ? item : null;
            }
        }

        public IReadOnlyList<ITypedDomainItem> GetItemsByDimensionName(string taxonomyId, string dimensionName)
        {
            lock (_itemsLock)
                return _itemsByDisplayName.Keys
                    .Where(key => key.TaxonomyId == taxonomyId && key.DimensionName == dimensionName)
                    .SelectMany(k => _itemsByDisplayName[k].Values)
                    .ToList();
        }

        public ITypedDomainItem GetItemByTableCellCode(string tableId, string cellCode)
        {
            lock (_itemsLock)
            {
                ITypedDomainItem item;
                // Returns null when either the table id or the cell code is unknown.
                return GetItemsByTableId(tableId).TryGetValue(cellCode, out item) ? item : null;
            }
        }

        public IEnumerable<ITypedDomainItem> GetItemsByTable(string tableId)
        {
            lock (_itemsLock)
                return GetItemsByTableId(tableId).Values.ToReadOnly();
        }


        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// An item whose display name, element value or cell code is already held by another item
        /// under one key is logged and skipped, like a duplicate Id.
        /// </summary>
        private void AddInner(ITypedDomainItem item)
        {
            // All three indexes are checked before any write, so the Dictionary.Add calls in
            // AddToIndex cannot hit a duplicate key, and a rejected item leaves no partial
            // entries.
            if (!_itemsById.ContainsKey(item.Id) && !ClashesWithIndexedItem(item))
            {
                _itemsById.Add(item.Id, item);
                AddToIndex(item);
            }
            else
            {
                var errorMsg = "Duplicated TypedDomainItem: " + item.Id;
                Log.ErrorFormat(errorMsg);
            }
        }

        private bool ClashesWithIndexedItem(ITypedDomainItem item)
        {
            var itemKey = GetTypedDomainItemIndexKey(item);

            // Clashes are scoped to the item's key: the same display name under a different
            // taxonomy, dimension or element is accepted.
            if (_itemsByDisplayName.TryGetValue(itemKey, out var names) && names.ContainsKey(item.DisplayName))
                return true;

            if (_itemsByElementValue.TryGetValue(itemKey, out var values) && values.ContainsKey(GetItemElementValue(item)))
                return true;

            // A clash on any one of the item's table cell codes rejects the whole item.
            return item.TableCellCodes.Any(c => _itemsByTableIdAndCellCode.TryGetValue(c.TableId, out var cells) && cells.ContainsKey(c.CellCode));
        }

        private void RaiseItemsCollectionChanged(NotifyCollectionChangedAction action)
        {
            RaiseItemsCollectionChanged(action, (IEnumerable<ITypedDomainItem>)null);
        }

        private void RaiseItemsCollectionChanged(NotifyCollectionChangedAction action, ITypedDomainItem changedItem)
        {
            RaiseItemsCollectionChanged(action, new List<ITypedDomainItem>() { changedItem });
        }

        private void RaiseItemsCollectionChanged(NotifyCollectionChangedAction action, IEnumerable<ITypedDomainItem> changedItems)
        {
            // Copied into a list because the event args constructor takes an IList. A null input
            // stays null for the Reset case.
            var typedDomainItems = changedItems?.ToList();

            CollectionChanged?.Invoke(this,
                new NotifyCollectionChangedEventArgs(action, typedDomainItems));
        }

        private void AddToIndex(ITypedDomainItem item)
        {
            var itemKey = GetTypedDomainItemIndexKey(item);

            // The first item under a key creates that key's group. Later items are added into the
            // existing group.
            if (!_itemsByDisplayName.TryGetValue(itemKey, out var itemDisplayNameGroup))
            {
                itemDisplayNameGroup = new Dictionary<string, ITypedDomainItem>
                {
                    {item.DisplayName, item}
                };
                _itemsByDisplayName.Add(itemKey, itemDisplayNameGroup);
            }
            else
            {
                itemDisplayNameGroup.Add(item.DisplayName, item);
            }

            if (!_itemsByElementValue.TryGetValue(itemKey, out var itemElementValueGroup))
            {
                itemElementValueGroup = new Dictionary<string, ITypedDomainItem>
                {
                    {GetItemElementValue(item), item}
                };
                _itemsByElementValue.Add(itemKey, itemElementValueGroup);
            }
            else
            {
                itemElementValueGroup.Add(GetItemElementValue(item), item);
            }

            AddToCellCodeIndex(item);
        }

        private void AddToCellCodeIndex(ITypedDomainItem item)
        {
            foreach (var tableCellCode in item.TableCellCodes)
            {
                if (!_itemsByTableIdAndCellCode.TryGetValue(tableCellCode.TableId, out var cellCodeGroup))
                {
                    cellCodeGroup = new Dictionary<string, ITypedDomainItem>
                    {
                        {tableCellCode.CellCode, item}
                    };
                    _itemsByTableIdAndCellCode.Add(tableCellCode.TableId, cellCodeGroup);
                }
                else
                {
                    cellCodeGroup.Add(tableCellCode.CellCode, item);
                }
            }
        }

        private string GetItemElementValue(ITypedDomainItem item)
        {
            if (item == null)
                return string.Empty;

            if (!string.IsNullOrEmpty(item.ElementValue))
                return item.ElementValue;

            if (!item.Items.Any())
                return string.Empty;

            // Joins non-empty child element values with dashes; for children "A", "", "C" the
            // result is "A--C". A leading run of empty values is dropped, because the accumulator
            // stays empty until a non-empty value arrives: children "", "B" give "B".
            return item.Items.Aggregate(string.Empty, (current, childItem) => string.IsNullOrEmpty(current) ? childItem.ElementValue : current + "-" + childItem.ElementValue);
        }

        private void RemoveFromIndexes(ITypedDomainItem item)
        {
            var itemKey = GetTypedDomainItemIndexKey(item);

            // The indexers throw KeyNotFoundException unless the item's key group exists, so this
            // expects an item that was indexed under its current key.
            var itemNamesGroup = _itemsByDisplayName[itemKey];
            var itemValuesGroup = _itemsByElementValue[itemKey];

            itemNamesGroup.Remove(item.DisplayName);
            // Empty groups are dropped so no key remains with zero items.
            if (itemNamesGroup.Count == 0)
                _itemsByDisplayName.Remove(itemKey);

            // The element value is recomputed from the item as it is now. It matches the stored
            // key only if ElementValue and the children's values are unchanged since indexing.
            itemValuesGroup.Remove(GetItemElementValue(item));
            if (itemValuesGroup.Count == 0)
                _itemsByElementValue.Remove(itemKey);

            RemoveFromCellCodeIndex(item);
        }

        private void RemoveFromCellCodeIndex(ITypedDomainItem item)
        {
            foreach (var tableCellCode in item.TableCellCodes)
            {
                // Unknown tables are skipped, so a missing cell-code entry does not throw.
                if (_itemsByTableIdAndCellCode.TryGetValue(tableCellCode.TableId, out var cellCodeGroup))
                {
                    cellCodeGroup.Remove(tableCellCode.CellCode);
                    if (cellCodeGroup.Count == 0)
                        _itemsByTableIdAndCellCode.Remove(tableCellCode.TableId);
                }
            }
        }

        private IDictionary<string, ITypedDomainItem> GetFromItemsByDisplayNameIndex(string taxonomyId, string dimensionName, string elementName)
        {
            var indexKey = GetTypedDomainItemIndexKey(taxonomyId, dimensionName, elementName);

            if (_itemsByDisplayName.TryGetValue(indexKey, out var result))
                return result;

            // Returns a new empty dictionary that is not stored, so writes to the result never
            // reach the index.
            return new Dictionary<string, ITypedDomainItem>();
        }

        private IDictionary<string, ITypedDomainItem> GetFromItemsByElementValueIndex(string taxonomyId, string dimensionName, string elementName)
        {
            var indexKey = GetTypedDomainItemIndexKey(taxonomyId, dimensionName, elementName);

            if (_itemsByElementValue.TryGetValue(indexKey, out var result))
                return result;

            return new Dictionary<string, ITypedDomainItem>();
        }

        private static TypedDomainItemKey GetTypedDomainItemIndexKey(ITypedDomainItem item)
        {
            // The item's DimensionId fills the dimension slot, so the dimensionName argument of
            // the query methods is matched against DimensionId.
            return GetTypedDomainItemIndexKey(item.TaxonomyId, item.DimensionId, item.ElementName);
        }

        private static TypedDomainItemKey GetTypedDomainItemIndexKey(string taxonomyId, string dimensionName, string elementName)
        {
            // Lookups build a new key each time, so they find a stored group only through
            // TypedDomainItemKey's own equality.
            return new TypedDomainItemKey(taxonomyId, dimensionName, elementName);
        }

        private IDictionary<string, ITypedDomainItem> GetItemsByTableId(string tableId)
        {
            if (!_itemsByTableIdAndCellCode.TryGetValue(tableId, out var result))
            {
                return new Dictionary<string, ITypedDomainItem>();
            }

            return result;
        }
    }
}
