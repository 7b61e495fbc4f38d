/*
 * A folder in a document's segment tree. Its children, which are segments or folders, start empty,
 * and the collection itself is never replaced.
 */
using System;
using System.Collections.Generic;

namespace Data.DocumentSegments
{
    public sealed class RaSegmentFolder : RaSegmentItem, IRaSegmentFolder
    {
        public RaSegmentFolder(Guid id)
            : base(id)
        {
        }

        public SegmentFolderType SegmentFolderType { get; set; }

        public ICollection<IRaSegmentItem> Children { get; } = new List<IRaSegmentItem>();
    }
}
