/*
 * Accepts MessageItems one at a time or in bulk, counts errors and clears them, and also handles
 * SendUserNotificationMessagesEvent through IHandles.
 */
using Common.Events;
using Data;
using Data.Events;
using System.Collections.Generic;

namespace Services.Contracts.MessagePanel
{
    public interface IMessagePanel : IHandles<SendUserNotificationMessagesEvent>
    {
        void AddMessage(MessageItem message);
        void AddMessages(IEnumerable<MessageItem> messages);

        int GetTotalNumberOfErrors();

        void Clear();
    }
}
