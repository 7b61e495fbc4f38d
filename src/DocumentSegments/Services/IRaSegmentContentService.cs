/*
 * Manages segment content by Guid. It adds a DevExpress document as a segment's content, removes
 * it, copies or updates it between documents, and splits it at a position into another segment.
 */
using System;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services
{
    internal interface IRaSegmentContentService
    {
        void AddContent(Guid documentId, Guid segmentId, Document segmentContent);

        void RemoveContent(Guid documentId, Guid segmentId);

        void CopyContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId);

        void UpdateContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId, Guid targetSegmentId);

        void SplitContent(Guid sourceSegmentId, Guid destSegmentId, DocumentPosition splitPosition);
    }
}
