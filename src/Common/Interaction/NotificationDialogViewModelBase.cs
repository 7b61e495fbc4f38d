using Common.ViewModelInfrastructure;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    /// <summary>
    /// Base of the view models of dialogs that inform rather than ask: there is nothing to confirm,
    /// only a close, which the view hears through CloseRequest.
    /// </summary>
    public abstract class NotificationDialogViewModelBase : ValidatableViewModel
    {
        public InteractionRequest<Notification> CloseRequest { get; } = new InteractionRequest<Notification>();

        protected void DoClose()
        {
            // Raised with no context, as the confirmation dialogs do; listeners receive only the
            // signal.
            CloseRequest.Raise(null);
        }
    }
}
