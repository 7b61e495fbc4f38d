/*
 * Turns a synchronization action, its result and an item name into one message.
 */
using RefreshLinks.Contracts;

namespace RefreshLinks.MessageFormatters
{
    internal interface IMessageFormatter
    {
        string GetMessage(SynchronizationAction action, SynchronizationResult result, string name, string additionalInfo = null);
    }
}
