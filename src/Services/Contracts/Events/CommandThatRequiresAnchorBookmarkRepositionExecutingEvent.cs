/*
 * Domain event with an optional rich-edit Document, which is null after the parameterless
 * constructor. Its two settable properties stay null until someone assigns the id and range of the
 * anchor bookmark being updated.
 */
using Common.Events;

using DevExpress.XtraRichEdit.API.Native;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresAnchorBookmarkRepositionExecutingEvent : IDomainEvent
    {
        public CommandThatRequiresAnchorBookmarkRepositionExecutingEvent()
        {
        }

        public CommandThatRequiresAnchorBookmarkRepositionExecutingEvent(Document document)
        {
            this.Document = document;
        }

        public Document Document { get; }
        public string UpdatingAnchorBookmarkId { get; set; }
        public DocumentRange UpdatingAnchorBookmarkRange { get; set; }
    }
}
