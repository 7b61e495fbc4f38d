/*
 * Splits a source segment's content at a DevExpress document position into a destination segment.
 */
using System;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.Content
{
    internal interface IRaSegmentContentSplitter
    {
        void Split(Guid sourceSegmentId, Guid destSegmentId, DocumentPosition splitPosition);
    }
}
