using Common;


namespace Data.DocumentSegments
{
    /// <summary>
    /// A segment tree item
    /// </summary>
    public interface IRaSegmentItem : IRaSegmentHierarchyItem
    {
        /// <summary>
        /// The parent container of this instance
        /// </summary>
        IRaSegmentItemContainer Parent { get; set; }

        /// <summary>
        /// Rule that decides whether this item is suppressed from output.
        /// </summary>
        SuppressionRule SuppressionRule { get; set; }

        /// <summary>
        /// Specifies if the segment or segment folder should be hidden from the view
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Separate from IsHidden, which controls only whether the item is hidden from the view.
        /// </summary>
        bool ShouldBeIncludedInHiddenSection { get; set; }
    }
}
