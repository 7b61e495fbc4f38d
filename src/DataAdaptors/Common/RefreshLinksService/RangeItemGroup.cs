using System.Collections;
using System.Collections.Generic;
using Data;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="RangeItemGroup" />.
    /// </summary>
    public sealed class RangeItemGroup : IReadOnlyList<ITagAnchor> {
        /// <summary>
        /// Defines the _items.
        /// </summary>
        private readonly IReadOnlyList<ITagAnchor> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeItemGroup"/> class.
        /// </summary>
        /// <param name="items">The items<see cref="IReadOnlyList{ITagAnchor}"/>.</param>
        /// <param name="range">The range<see cref="Range"/>.</param>
        public RangeItemGroup(IReadOnlyList<ITagAnchor> items, Range range) {
            // Range must describe where the items sit in the connection's item list; the
            // constructor does not check this against the items' count.
            this.Range = range;
            this._items = items;
        }

        /// <summary>
        /// Gets the Range.
        /// </summary>
        public Range Range { get; }

        /// <summary>
        /// The GetEnumerator.
        /// </summary>
        /// <returns>The <see cref="IEnumerator{ITagAnchor}"/>.</returns>
        public IEnumerator<ITagAnchor> GetEnumerator() {
            // All list members delegate to the wrapped items, so this group behaves exactly like
            // the slice it wraps.
            return this._items.GetEnumerator();
        }

        /// <summary>
        /// The GetEnumerator.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/>.</returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Gets the Count.
        /// </summary>
        public int Count => this._items.Count;

        /// <summary>
        /// The this.
        /// </summary>
        /// <param name="index">The index<see cref="int"/>.</param>
        /// <returns>The <see cref="ITagAnchor"/>.</returns>
        public ITagAnchor this[int index] => this._items[index];
    }
}
