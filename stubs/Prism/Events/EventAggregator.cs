// Stands in for Prism 6's Prism.Events (not served by any registry here): the event aggregator,
// which hands out one event object of each type.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        // The context of the thread that builds the aggregator (the UI thread in the program) is
        // where UIThread subscribers are called.
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _synchronizationContext };
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public sealed class SubscriptionToken : IDisposable
    {
        private Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            _unsubscribe?.Invoke(this);
            _unsubscribe = null;
        }
    }
}
