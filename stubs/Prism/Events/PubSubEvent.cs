// Stands in for Prism 6's Prism.Events.PubSubEvent and PubSubEvent<T> (not served by any registry
// here): the events the parts derive, subscribe to and publish.
using System;

namespace Prism.Events
{
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
            => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, Predicate<TPayload> filter)
            => Subscribe(action, ThreadOption.PublisherThread, false, filter);

        public virtual SubscriptionToken Subscribe(
            Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive,
            Predicate<TPayload> filter)
            => InternalSubscribe(action, filter, threadOption, keepSubscriberReferenceAlive,
                (a, payload) => ((Action<TPayload>)a)((TPayload)payload),
                (f, payload) => ((Predicate<TPayload>)f)((TPayload)payload));

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        public virtual void Unsubscribe(Action<TPayload> subscriber) => InternalUnsubscribe(subscriber);
    }

    public class PubSubEvent : EventBase
    {
        public virtual SubscriptionToken Subscribe(Action action)
            => InternalSubscribe(action, null, ThreadOption.PublisherThread, false,
                (a, payload) => ((Action)a)(), null);

        public virtual void Publish() => InternalPublish(null);

        public virtual void Unsubscribe(Action subscriber) => InternalUnsubscribe(subscriber);
    }
}
