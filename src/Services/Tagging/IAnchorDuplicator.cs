/*
 * Declares a disposable service that creates a tag anchor from a bookmark and segment content.
 */
using System;

namespace Services.Tagging
{
    public interface IAnchorDuplicator: IDisposable
    {
        Data.ITagAnchor Duplicate(DevExpress.XtraRichEdit.API.Native.Bookmark tagAnchorBookmark, Data.DocumentSegments.IRaSegmentContent segmentContent);
    }
}
