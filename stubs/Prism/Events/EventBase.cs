// Stands in for Prism 6's Prism.Events.EventBase (not served by any registry here): keeps an
// event's subscriptions, drops those whose subscriber is gone, and calls the rest, the last
// subscribed first, on the thread each asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<EventSubscription> _subscriptions = new List<EventSubscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        internal SubscriptionToken InternalSubscribe(
            Delegate action, Delegate filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive,
            Action<Delegate, object> invoke, Func<Delegate, object, bool> test)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
                throw new InvalidOperationException(
                    "A UIThread subscription needs the EventAggregator to be built on the UI thread.");

            var subscription = new EventSubscription(
                new DelegateReference(action, keepSubscriberReferenceAlive),
                filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                threadOption, SynchronizationContext, invoke, test);
            subscription.Token = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        internal void InternalPublish(object payload)
        {
            var strategies = new List<Action<object>>();
            lock (_subscriptions)
            {
                // The last subscriber is called first, as Prism calls them: the new document
                // wizard's parts rely on it (its default authority part subscribes after the parts
                // it holds, and NewDocumentWizardService fills their answers in that order).
                foreach (var subscription in Enumerable.Reverse(_subscriptions.ToList()))
                {
                    var strategy = subscription.GetExecutionStrategy();
                    if (strategy == null)
                        _subscriptions.Remove(subscription);
                    else
                        strategies.Add(strategy);
                }
            }

            foreach (var strategy in strategies)
                strategy(payload);
        }

        internal void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(s => s.Action.Refers(action));
                if (subscription != null)
                    _subscriptions.Remove(subscription);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        private sealed class EventSubscription
        {
            private readonly DelegateReference _filter;
            private readonly ThreadOption _threadOption;
            private readonly SynchronizationContext _synchronizationContext;
            private readonly Action<Delegate, object> _invoke;
            private readonly Func<Delegate, object, bool> _test;

            public EventSubscription(
                DelegateReference action, DelegateReference filter, ThreadOption threadOption,
                SynchronizationContext synchronizationContext, Action<Delegate, object> invoke,
                Func<Delegate, object, bool> test)
            {
                Action = action;
                _filter = filter;
                _threadOption = threadOption;
                _synchronizationContext = synchronizationContext;
                _invoke = invoke;
                _test = test;
            }

            public DelegateReference Action { get; }

            public SubscriptionToken Token { get; set; }

            /// <summary>
            /// Null once the subscriber (or its filter's owner) has been collected.
            /// </summary>
            public Action<object> GetExecutionStrategy()
            {
                var action = Action.Target;
                if (action == null)
                    return null;

                Delegate filter = null;
                if (_filter != null)
                {
                    filter = _filter.Target;
                    if (filter == null)
                        return null;
                }

                return payload =>
                {
                    if (filter != null && !_test(filter, payload))
                        return;

                    switch (_threadOption)
                    {
                        case ThreadOption.UIThread:
                            _synchronizationContext.Post(_ => _invoke(action, payload), null);
                            break;
                        case ThreadOption.BackgroundThread:
                            Task.Run(() => _invoke(action, payload));
                            break;
                        default:
                            _invoke(action, payload);
                            break;
                    }
                };
            }
        }

        /// <summary>
        /// Holds a delegate strongly, or only weakly through its target so that a subscription does
        /// not keep its subscriber alive.
        /// </summary>
        private sealed class DelegateReference
        {
            private readonly Delegate _delegate;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
            {
                // A static method has no target to lose, so it is held as it is.
                if (keepReferenceAlive || @delegate.Target == null)
                {
                    _delegate = @delegate;
                }
                else
                {
                    _target = new WeakReference(@delegate.Target);
                    _method = @delegate.Method;
                    _delegateType = @delegate.GetType();
                }
            }

            public Delegate Target
            {
                get
                {
                    if (_delegate != null)
                        return _delegate;

                    var target = _target.Target;
                    return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
                }
            }

            public bool Refers(Delegate @delegate)
            {
                if (_delegate != null)
                    return _delegate.Equals(@delegate);

                return _method == @delegate.Method && ReferenceEquals(_target.Target, @delegate.Target);
            }
        }
    }
}
