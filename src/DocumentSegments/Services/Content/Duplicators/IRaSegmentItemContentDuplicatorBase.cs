/*
 * Copies one segment's content between two documents, each given by Guid.
 */
using System;

namespace DocumentSegments.Services.Content.Duplicators
{
    internal interface IRaSegmentItemContentDuplicatorBase
    {
        void CopyContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId);
    }
}
