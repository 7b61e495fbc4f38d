/*
 * Registry of Prism interaction requests keyed by string, each with a dialog action, retrieved
 * later by key as a requested type.
 */
using Common.Interaction;

using Prism.Interactivity.InteractionRequest;


namespace Services.Application.Contracts
{
    public interface IInteractionDialogService
    {
        void Register(string key, IInteractionRequest interactionRequest, InteractionDialogAction interactionDialogAction);

        T GetInteractionRequest<T>(string key) where T : class, IInteractionRequest;
    }
}
