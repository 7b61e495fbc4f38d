using System.Collections.Generic;
using System.Linq;
using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Carries messages to be shown to the user in the messages panel.
    /// </summary>
    public sealed class SendUserNotificationMessagesEvent : IDomainEvent
    {
        public SendUserNotificationMessagesEvent(IEnumerable<MessageItem> messages)
        {
            Messages = messages.ToList();
        }

        public SendUserNotificationMessagesEvent(params MessageItem[] messages)
            : this((IEnumerable<MessageItem>)messages)
        {
        }

        public IReadOnlyCollection<MessageItem> Messages { get; }
    }
}
