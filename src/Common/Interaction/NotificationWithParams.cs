using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    /// <summary>
    /// A Prism notification that also carries interaction params for InteractionDialogActionBase to
    /// forward.
    /// </summary>
    public class NotificationWithParams : Notification, INotificationWithParams
    {
        public IInteractionParams InteractionParams { get; set; }
    }
}
