/*
 * Handles duplicating one segment item's content from a source document into a target document.
 */
using System;
using Data;

namespace DocumentSegments.Services.Content.DuplicationHandlers.Interfaces
{
    internal interface IRaSegmentItemContentDuplicationHandler
    {
        void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId);
    }
}
