using Data;
using EnsureThat;

namespace DataAdaptors.Common.RefreshLinksService {
    /// <summary>
    /// Defines the <see cref="ItemInfo" />.
    /// </summary>
    public sealed class ItemInfo {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemInfo"/> class.
        /// </summary>
        /// <param name="item">The item<see cref="ITagAnchor"/>.</param>
        /// <param name="completeDataObject">The completeDataObject<see cref="IGenericDataObject"/>.</param>
        /// <param name="index">The index<see cref="int"/>.</param>
        public ItemInfo(ITagAnchor item, IGenericDataObject completeDataObject, int index) {
            // Both the item and the data object are required; a null throws at construction.
            Ensure.That(item, nameof(item)).IsNotNull();
            Ensure.That(completeDataObject, nameof(completeDataObject)).IsNotNull();

            this.Item = item;
            this.CompleteDataObject = completeDataObject;
            // The index is not validated and may be any int.
            this.Index = index;
        }

        /// <summary>
        /// Gets the Item.
        /// </summary>
        public ITagAnchor Item { get; }

        /// <summary>
        /// Gets the CompleteDataObject.
        /// </summary>
        public IGenericDataObject CompleteDataObject { get; }

        /// <summary>
        /// Gets the Index.
        /// </summary>
        public int Index { get; }
    }
}
