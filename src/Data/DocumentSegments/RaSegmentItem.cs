using System;

namespace Data.DocumentSegments
{
    /// <summary>
    /// An item of the segment tree of a document: a segment or a folder of segments.
    /// </summary>
    public abstract class RaSegmentItem : IRaSegmentItem
    {
        protected RaSegmentItem(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public DateTime? TimeStamp { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        public IRaSegmentItemContainer Parent { get; set; }

        public SuppressionRule SuppressionRule { get; set; }

        public bool IsHidden { get; set; }

        public bool ShouldBeIncludedInHiddenSection { get; set; }
    }
}
