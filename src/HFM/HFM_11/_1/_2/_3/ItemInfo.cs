/*
 * Pairs a tag anchor with the data object built for it and its position within the read group.
 * This lets a null batch read be retried later without rebuilding the data object.
 */
using Data;
using EnsureThat;

namespace HFM.HFM_11._1._2._3
{
    internal sealed class ItemInfo
    {
        public ItemInfo(ITagAnchor item, IGenericDataObject completeDataObject, int index)
        {
            Ensure.That(item, nameof(item)).IsNotNull();
            Ensure.That(completeDataObject, nameof(completeDataObject)).IsNotNull();

            Item = item;
            CompleteDataObject = completeDataObject;
            Index = index;
        }

        public ITagAnchor Item { get; }

        public IGenericDataObject CompleteDataObject { get; }

        public int Index { get; }
    }
}
