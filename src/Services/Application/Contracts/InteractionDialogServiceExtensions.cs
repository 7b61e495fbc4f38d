/*
 * Helpers over IInteractionDialogService that fetch a registered Prism interaction request by key,
 * wrap content and title in a Confirmation or Notification, and raise it.
 */
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;


namespace Services.Application.Contracts
{
    public static class InteractionDialogServiceExtensions
    {
        public static InteractionRequest<Confirmation<TViewModel>> GetConfirmationInteractionRequest<TView, TViewModel>(this IInteractionDialogService service)
            where TViewModel : ConfirmationDialogViewModelBase
        {
            // Uses the view type's assembly-qualified name as the key, so the request must have
            // been registered under that exact string.
            return service.GetInteractionRequest<InteractionRequest<Confirmation<TViewModel>>>(typeof(TView).AssemblyQualifiedName);
        }

        public static bool TryRaiseConfirmation<T>(this IInteractionDialogService service, string key, T content, string title)
        {
            var interactionRequest = service.GetInteractionRequest<InteractionRequest<Confirmation<T>>>(key);

            var confirmation = new Confirmation<T>
            {
                Content = content,
                Title = title
            };

            interactionRequest.Raise(confirmation);
            // The result is read as soon as Raise returns, with no callback, so it is whatever
            // Confirmed holds at that moment.
            return confirmation.Confirmed;
        }

        public static void RaiseNotification<T>(this IInteractionDialogService service, string key, T content, string title)
        {
            var interactionRequest = service.GetInteractionRequest<InteractionRequest<Notification<T>>>(key);

            var confirmation = new Notification<T>
            {
                Content = content,
                Title = title
            };

            interactionRequest.Raise(confirmation);
        }
    }
}
