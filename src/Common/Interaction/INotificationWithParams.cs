/*
 * Prism notification that also carries a settable IInteractionParams payload.
 */
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    public interface INotificationWithParams : INotification
    {
        IInteractionParams InteractionParams { get; set; }
    }
}
