/*
 * Carries Prism's interaction-request pattern over to asynchronous callbacks. Raise gives each
 * subscriber of Raised a parameterless callback; invoking it awaits the caller's Func<T, Task> and
 * then fires CallbackFinished. The other two Raise overloads wrap their callbacks into that Func
 * form. If nothing handles Raised, Raise returns at once and the callback never runs.
 */
using System;
using System.Threading.Tasks;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    // ReSharper disable once InconsistentNaming
    public class AsyncInteractionRequest<T> : IAsyncInteractionRequest<T> where T : INotification
    {
        public event EventHandler CallbackFinished;
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            Raise(context, c => Task.FromResult(0));
        }

        public void Raise(T context, Func<T, Task> callback)
        {
            // The local copy keeps an unsubscribe on another thread from nulling the delegate
            // between the check and the call.
            var handler = Raised;
            if (handler is null)
                return;

            // Because this is async void, the caller that invokes it regains control at the first
            // await. CallbackFinished fires only after the awaited task completes, so a faulted
            // task skips it.
            async void Callback()
            {
                if (callback is null)
                    return;

                await callback.Invoke(context);
                CallbackFinished?.Invoke(this, EventArgs.Empty);
            }

            // The handler receives the closure, not the callback itself, so completion reporting
            // always goes through CallbackFinished.
            handler.Invoke(this, new InteractionRequestedEventArgs(context, Callback));
        }

        public void Raise(T context, Action<T> callback)
        {
            Raise(context, c =>
            {
                // A null Action is tolerated here: the wrapper still returns a completed task, so
                // CallbackFinished still fires.
                callback?.Invoke(c);
                return Task.FromResult(0);
            });
        }
    }
}
