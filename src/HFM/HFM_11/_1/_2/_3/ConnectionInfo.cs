/*
 * Holds one connection together with the tag anchors assigned to it for a refresh. Parallel chunk
 * workers read sub-ranges of those anchors by index. Cells that read back empty are collected here
 * for a later retry pass.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Data;
using EnsureThat;
using HFM.DataConnections;

namespace HFM.HFM_11._1._2._3
{
    internal sealed class ConnectionInfo
    {
        private readonly List<ITagAnchor> _items;
        /// <summary>
        /// A concurrent bag because several chunk tasks add failed items at the same time; its
        /// enumeration order is not the order in which items were added.
        /// </summary>
        private readonly ConcurrentBag<ItemInfo> _failedItems = new ConcurrentBag<ItemInfo>();

        public ConnectionInfo(HFMConnectionBase connection, List<ITagAnchor> items)
        {
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(items, nameof(items)).IsNotNull();

            Connection = connection;
            _items = items;
        }

        public IReadOnlyCollection<ITagAnchor> Items => _items;

        public HFMConnectionBase Connection { get; }

        public IProducerConsumerCollection<ItemInfo> FailedItems => _failedItems;

        public void AddFailedItem(ItemInfo itemInfo)
        {
            _failedItems.Add(itemInfo);
        }

        /// <summary>
        /// Indexes are positions in the connection's whole item list. List.GetRange throws if the
        /// range runs past the end.
        /// </summary>
        public IReadOnlyList<ITagAnchor> GetItemsRange(Range range)
        {
            return _items.GetRange(range.StartIndex, range.Count);
        }
    }
}
