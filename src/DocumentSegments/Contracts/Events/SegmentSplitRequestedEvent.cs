using System;

using DevExpress.XtraRichEdit.API.Native;

using EnsureThat;

using Prism.Events;

namespace DocumentSegments.Contracts.Events
{
    /// <summary>
    /// The split position is required and rejected when null; the segment id is not checked.
    /// </summary>
    public sealed class SegmentSplitRequestedEventPayload
    {
        public SegmentSplitRequestedEventPayload(Guid segmentId, DocumentPosition splitPosition)
        {
            Ensure.That(splitPosition, nameof(splitPosition)).IsNotNull();

            SegmentId = segmentId;
            SplitPosition = splitPosition;
        }

        public Guid SegmentId { get; }
        public DocumentPosition SplitPosition { get; }
    }

    /// <summary>
    /// Published by the segment hieararchy tree. Indicates that the specified segment's temp segment item
    /// should be split at the given position.
    /// </summary>
    public class SegmentSplitRequestedEvent : PubSubEvent<SegmentSplitRequestedEventPayload>
    {
    }
}
