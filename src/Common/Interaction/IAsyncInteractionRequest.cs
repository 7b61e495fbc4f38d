/*
 * Prism interaction request raised with a notification and, optionally, an async or synchronous
 * callback. CallbackFinished signals the end of a callback.
 */
using System.Threading.Tasks;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    public interface IAsyncInteractionRequest<T> : IInteractionRequest where T : INotification
    {
        event System.EventHandler CallbackFinished;

        void Raise(T context);
        void Raise(T context, System.Func<T, Task> callback);
        void Raise(T context, System.Action<T> callback);
    }
}
