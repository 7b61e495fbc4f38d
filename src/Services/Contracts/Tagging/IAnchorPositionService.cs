/*
 * Refreshes anchor positions for a whole document or for one segment, given as a DevExpress
 * Document or a segment Guid, and formats an anchor's position for display.
 */
using System;
using DevExpress.XtraRichEdit.API.Native;
using Data;

namespace Services.Contracts.Tagging
{
    public interface IAnchorPositionService
    {
        void UpdateAnchorPositions(IRatDocument document, Document segment);

        void UpdateAnchorPositions(IRatDocument document, Guid segmentId);

        void UpdateAnchorPositions(IRatDocument document);

        string GetAnchorPositionDisplayString(IRatDocument document, ITagAnchor anchor);
    }
}
