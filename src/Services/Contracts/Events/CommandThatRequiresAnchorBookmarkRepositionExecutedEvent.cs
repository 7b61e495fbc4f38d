/*
 * Domain event with an optional rich-edit Document; the parameterless constructor leaves Document
 * null, so handlers must allow for a missing document.
 */
using Common.Events;

using DevExpress.XtraRichEdit.API.Native;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresAnchorBookmarkRepositionExecutedEvent : IDomainEvent
    {
        public CommandThatRequiresAnchorBookmarkRepositionExecutedEvent()
        {
        }

        public CommandThatRequiresAnchorBookmarkRepositionExecutedEvent(Document document)
        {
            this.Document = document;
        }

        public Document Document { get; }
    }
}
