/*
 * Domain event carrying the document, its rich-edit content and a segment id. SegmentId is
 * nullable: the parameterless constructor leaves it null along with the other properties, while
 * the full constructor always sets a value, Guid.Empty included.
 */
using System;

using Common.Events;

using Data;

using DevExpress.XtraRichEdit.API.Native;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresTagsSynchronizationExecutedEvent : IDomainEvent
    {
        public CommandThatRequiresTagsSynchronizationExecutedEvent()
        {
        }

        public CommandThatRequiresTagsSynchronizationExecutedEvent(IRatDocument document, Document documentContent, Guid segmentId)
        {
            this.Document = document;
            this.DocumentContent = documentContent;
            this.SegmentId = segmentId;
        }

        public IRatDocument Document { get; }
        public Document DocumentContent { get; }
        public Guid? SegmentId { get; }
    }
}
