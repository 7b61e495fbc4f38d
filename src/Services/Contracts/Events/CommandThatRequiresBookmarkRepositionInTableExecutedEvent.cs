/*
 * Domain event carrying which table edit command ran; unlike most events here, its command type
 * can be changed after construction.
 */
using Common.Enums;
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresBookmarkRepositionInTableExecutedEvent : IDomainEvent
    {
        public CommandThatRequiresBookmarkRepositionInTableExecutedEvent(EditTableCommandType commandType)
        {
            this.EditTableCommandType = commandType;
        }

        public EditTableCommandType EditTableCommandType { get; set; }
    }
}
