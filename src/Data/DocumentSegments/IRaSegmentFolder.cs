/*
 * A segment item that also holds children and has a folder type.
 */
using Common;

namespace Data.DocumentSegments
{
    public interface IRaSegmentFolder : IRaSegmentItem, IRaSegmentItemContainer
    {
        SegmentFolderType SegmentFolderType { get; set; }
    }
}
