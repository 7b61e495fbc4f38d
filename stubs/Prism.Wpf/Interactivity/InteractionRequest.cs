// Stands in for Prism 6's Prism.Interactivity.InteractionRequest (not served by any registry
// here): a view model raises a request with a notification; the view's trigger shows it and
// calls back when the interaction ends.
using System;
using System.Windows.Interactivity;

namespace Prism.Interactivity.InteractionRequest
{
    public interface INotification
    {
        string Title { get; set; }

        object Content { get; set; }
    }

    public interface IConfirmation : INotification
    {
        bool Confirmed { get; set; }
    }

    public class Notification : INotification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }

    public class Confirmation : Notification, IConfirmation
    {
        public bool Confirmed { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(INotification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public INotification Context { get; }

        public Action Callback { get; }
    }

    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }

    public class InteractionRequest<T> : IInteractionRequest
        where T : INotification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context) => Raise(context, c => { });

        public void Raise(T context, Action<T> callback)
            => Raised?.Invoke(this, new InteractionRequestedEventArgs(context, () => callback?.Invoke(context)));
    }

    /// <summary>
    /// An event trigger that listens to its source's Raised event and hands its actions the
    /// InteractionRequestedEventArgs.
    /// </summary>
    public class InteractionRequestTrigger : EventTrigger
    {
        protected override string GetEventName() => nameof(IInteractionRequest.Raised);
    }
}
