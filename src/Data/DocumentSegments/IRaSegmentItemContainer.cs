/*
 * A hierarchy node whose Children collection holds segment items.
 */
using Common;
using System.Collections.Generic;

namespace Data.DocumentSegments
{
    public interface IRaSegmentItemContainer : IRaSegmentHierarchyItem
    {
        ICollection<IRaSegmentItem> Children { get; }
    }
}
