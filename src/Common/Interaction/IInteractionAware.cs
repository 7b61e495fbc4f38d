/*
 * Receives interaction parameters through OnInteractionRequested.
 */
namespace Common.Interaction
{
    public interface IInteractionAware
    {
        void OnInteractionRequested(IInteractionParams interactionParams);
    }
}
