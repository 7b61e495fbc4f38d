/*
 * Domain event that pairs a segment's Guid with its character style before and after an update, so
 * a handler receives both versions.
 */
using System;
using Common.Events;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Presentation.Contracts.Events
{
    public sealed class CharacterStyleUpdatedEvent : IDomainEvent
    {
        /// <summary>
        /// Arguments are stored exactly as given, without null checks.
        /// </summary>
        public CharacterStyleUpdatedEvent(Guid segmentId, CharacterStyle oldCharacterStyle, CharacterStyle newCharacterStyle)
        {
            SegmentId = segmentId;
            OldCharacterStyle = oldCharacterStyle;
            NewCharacterStyle = newCharacterStyle;
        }

        public Guid SegmentId { get; }

        public CharacterStyle OldCharacterStyle { get; }

        public CharacterStyle NewCharacterStyle { get; }
    }
}
