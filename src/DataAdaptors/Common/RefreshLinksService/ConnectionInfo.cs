using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Data;
using EnsureThat;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="ConnectionInfo{TConnection}" /> class.
    /// </summary>
    /// <typeparam name="TConnection">.</typeparam>
    public class ConnectionInfo<TConnection> where TConnection : class {
        /// <summary>
        /// Defines the _items.
        /// </summary>
        private readonly List<ITagAnchor> _items;

        /// <summary>
        /// A concurrent bag, so parallel workers can record failures without locking. Enumeration
        /// order is not insertion order.
        /// </summary>
        public IProducerConsumerCollection<ItemInfo> FailedItems { get; } = new ConcurrentBag<ItemInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionInfo{TConnection}"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="items">The items<see cref="IReadOnlyList{ITagAnchor}"/>.</param>
        public ConnectionInfo(TConnection connection, IReadOnlyList<ITagAnchor> items) {
            // Both arguments are required; a null connection or item list throws here instead of
            // inside a worker.
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(items, nameof(items)).IsNotNull();

            this.Connection = connection;
            // Copies the list so later changes to the caller's collection cannot shift the indexes
            // used by GetItemsRange.
            this._items = items.ToList();
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public IReadOnlyCollection<ITagAnchor> Items => this._items;

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public TConnection Connection { get; }

        /// <summary>
        /// The AddFailedItem.
        /// </summary>
        /// <param name="itemInfo">The itemInfo<see cref="ItemInfo"/>.</param>
        public void AddFailedItem(ItemInfo itemInfo) {
            this.FailedItems.TryAdd(itemInfo);
        }

        /// <summary>
        /// Gets the items range.
        /// </summary>
        /// <param name="range">The range<see cref="Range"/>.</param>
        /// <returns>A list of items.</returns>
        public IReadOnlyList<ITagAnchor> GetItemsRange(Range range) {
            // List.GetRange throws ArgumentException when the range runs past the end, and returns
            // a new shallow-copied list.
            return this._items.GetRange(range.StartIndex, range.Count);
        }
    }
}
