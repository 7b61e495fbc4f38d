/*
 * Updates content from a source segment to a target segment across two documents, by Guid.
 */
using System;

namespace DocumentSegments.Services.Content.Updaters
{
    internal interface IRaSegmentItemContentUpdaterBase
    {
        void UpdateContent(Guid sourceDocumentId, Guid targetDocumentId, Guid sourceSegmentId, Guid targetSegmentId);
    }
}
