using System;
using DevExpress.XtraRichEdit.API.Native;
using Telerik.Windows.Documents.Model;

namespace Data.DocumentSegments
{
    /// <summary>
    /// The content of one segment, held as the editor's document; documents of the former editor
    /// are held as they were read.
    /// </summary>
    public sealed class RaSegmentContent : IRaSegmentContent
    {
        public RaSegmentContent(Guid segmentId, Document newContent)
        {
            SegmentId = segmentId;
            NewContent = newContent;
        }

        public RaSegmentContent(Guid segmentId, RadDocument content)
        {
            SegmentId = segmentId;
            Content = content;
        }

        public Guid SegmentId { get; }

        public RadDocument Content { get; }

        public Document NewContent { get; set; }
    }
}
