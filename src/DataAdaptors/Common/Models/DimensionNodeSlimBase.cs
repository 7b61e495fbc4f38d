using Data;
using TaxonomyData;

namespace DataAdaptors.Common.Models
{
    /// <summary>
    /// Factory so the type argument can be inferred when pairing an item with its index.
    /// </summary>
    public static class IndexedItem
    {
        public static IndexedItem<T> Create<T>(T item, int index)
        {
            return new IndexedItem<T>(item, index);
        }
    }

    /// <summary>
    /// An item paired with its position in some sequence.
    /// </summary>
    public sealed class IndexedItem<T>
    {
        public IndexedItem(T item, int index)
        {
            Item = item;
            Index = index;
        }

        public T Item { get; }
        public int Index { get; }
    }

    /// <summary>
    /// Taxonomy node for a dimension that is able to write codes into data objects through an
    /// adaptor.
    /// </summary>
    public abstract class DimensionNodeSlimBase : TaxonomyNodeSlim
    {
        /// <summary>
        /// get a value indicating whether the adaptor can create output
        /// </summary>
        public abstract bool CanCreateAdaptor { get; }

        /// <summary>Gets information about adaptor used for this dimension.</summary>
        public abstract DataAdaptorInfo AdaptorInfo { get; }

        /// <summary>
        /// sets the code in place
        /// </summary>
        /// <param name="dataObject">data object to place code in</param>
        /// <param name="code">code to set</param>
        public abstract void SetCode(IGenericDataObject dataObject, string code);
    }
}
