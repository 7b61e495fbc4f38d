/*
 * Handles updating a target segment's content from a source segment across two documents.
 */
using System;
using Data;

namespace DocumentSegments.Services.Content.UpdateHadlers.Interfaces
{
    internal interface IRaSegmentItemContentUpdateHandler
    {
        void Handle(IRatDocument sourceDocument, IRatDocument targetDocument, Guid sourceSegmentId, Guid targetSegmentId);
    }
}
