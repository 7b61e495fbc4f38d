/*
 * Sends each raised domain event to handlers resolved from a Unity container and to callbacks kept
 * in a static list. When Container is set, Raise runs handlers in a fixed order: plain handlers,
 * then filtered handlers whose CanHandle accepts the event, then handlers run on the WPF
 * application dispatcher. Registered callbacks run last. Container and the callback list are
 * process-wide static state shared by every caller.
 */
using Common.Extensions;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace Common.Events
{
    public static class DomainEvents
    {
        /// <summary>
        /// Callbacks are stored as Delegate so that callbacks for different event types can share
        /// one list; InvokeActions selects them again by delegate type.
        /// </summary>
        private static readonly ICollection<Delegate> Actions = new List<Delegate>();
        public static IUnityContainer Container { get; set; }
        public static void Register<T>(Action<T> callback) where T : IDomainEvent => Actions.Add(callback);
        public static void ClearCallbacks() => Actions.Clear();
        public static void Raise<T>(T @event) where T : IDomainEvent
        {
            if (Container != null)
            {
                InvokeRegularHandlers(@event);
                InvokeHandlersWithFilters(@event);
                InvokeUIContextHandlers(@event);
            }
            // Registered callbacks run even when no container has been set.
            InvokeActions(@event);
        }
        private static void InvokeRegularHandlers<T>(T @event) where T : IDomainEvent
        {
            var handlers = Container.ResolveAll<IHandles<T>>();
            foreach (var handler in handlers)
            {
                handler.Handle(@event);
            }
        }
        private static void InvokeHandlersWithFilters<T>(T @event) where T : IDomainEvent
        {
            var canHandleHandlers = Container.ResolveAll<IHandlesWithFilter<T>>().Where(h => h.CanHandle(@event));
            foreach (var handler in canHandleHandlers)
            {
                handler.Handle(@event);
            }
        }
        private static void InvokeUIContextHandlers<T>(T @event) where T : IDomainEvent
        {
            var handlers = Container.ResolveAll<IHandlesOnUIContext<T>>();

            foreach (var handler in handlers)
            {
                // Dispatcher.Invoke blocks the raising thread until the handler has finished on
                // the UI thread, so these handlers still run one after another.
                Application.Current.Dispatcher.Invoke(() => handler.Handle(@event));
            }
        }
        private static void InvokeActions<T>(T @event) where T : IDomainEvent
        {
            // OfType keeps only the delegates that fit Action<T> for the T that Raise was called
            // with.
            foreach (var action in Actions.OfType<Action<T>>())
            {
                action(@event);
            }
        }
    }
}
