/*
 * Domain event that pairs a segment's Guid with its paragraph style before and after an update, so
 * a handler receives both versions.
 */
using System;
using Common.Events;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Presentation.Contracts.Events
{
    public sealed class ParagraphStyleUpdatedEvent : IDomainEvent
    {
        /// <summary>
        /// Arguments are stored exactly as given, without null checks.
        /// </summary>
        public ParagraphStyleUpdatedEvent(Guid segmentId, ParagraphStyle oldParagraphStyle, ParagraphStyle newParagraphStyle)
        {
            SegmentId = segmentId;
            OldParagraphStyle = oldParagraphStyle;
            NewParagraphStyle = newParagraphStyle;
        }

        public Guid SegmentId { get; }

        public ParagraphStyle OldParagraphStyle { get; }

        public ParagraphStyle NewParagraphStyle { get; }
    }
}
