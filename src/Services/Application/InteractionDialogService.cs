/*
 * Links named interaction requests to dialog actions through WPF interaction triggers attached to
 * the application's main window. Register builds a trigger that has the request as its source and
 * the action as its only action. It stores the trigger by key and attaches it at once if the main
 * window exists. When the main window loaded event is handled, every stored trigger is attached
 * again, and a trigger already present is skipped. GetInteractionRequest hands back the stored
 * request typed as T.
 */
using System;
using System.Collections.Generic;
using System.Windows.Interactivity;
using EnsureThat;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Common.Events;
using Common.Interaction;
using Services.Application.Contracts;
using Services.Application.Contracts.Events;

namespace Services.Application
{
    internal sealed class InteractionDialogService : IInteractionDialogService, IHandles<MainWindowLoadedEvent>
    {
        /// <summary>
        /// Maps each registration key to the trigger that ties its request to its dialog action.
        /// Registering a key again replaces the stored trigger.
        /// </summary>
        private readonly IDictionary<string, InteractionRequestTrigger> _triggers =
            new Dictionary<string, InteractionRequestTrigger>();

        public InteractionDialogService(IEventAggregator eventAggregator)
        {
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
        }

        public void Register(string key, IInteractionRequest interactionRequest, InteractionDialogAction interactionDialogAction)
        {
            Ensure.That(interactionDialogAction, nameof(interactionDialogAction)).IsNotNull();

            // The trigger runs the dialog action when the source request raises its Raised event.
            var trigger = new InteractionRequestTrigger { SourceObject = interactionRequest };
            trigger.Actions.Add(interactionDialogAction);
            _triggers[key] = trigger;
            TryAddTriggerToMainWindow(trigger);
        }

        public T GetInteractionRequest<T>(string key)
            where T : class, IInteractionRequest
        {
            // An unregistered key, or a registered request that is not a T, throws
            // InvalidOperationException instead of returning null.
            if (!_triggers.TryGetValue(key, out var trigger))
            {
                throw new InvalidOperationException("InteractionDialogAction not registered: " + key);
            }

            if (!(trigger.SourceObject is T result))
            {
                throw new InvalidOperationException(
                    $"Expected to get request of type {typeof(T)} but actually registered request is of type {trigger.SourceObject.GetType()}");
            }

            return result;
        }

        private void TryAddTriggersToMainWindow()
        {
            foreach (var trigger in _triggers.Values)
            {
                TryAddTriggerToMainWindow(trigger);
            }
        }

        private void TryAddTriggerToMainWindow(TriggerBase trigger)
        {
            // Application.Current or its MainWindow is null before the window exists or outside a
            // WPF application. The trigger then waits for the window loaded handling.
            var mainWindow = System.Windows.Application.Current?.MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            var triggers = Interaction.GetTriggers(mainWindow);
            // This check keeps a trigger already attached by Register from being added a second
            // time when all triggers are attached again after the window loads.
            if (!triggers.Contains(trigger))
            {
                triggers.Add(trigger);
            }
        }

        public void Handle(MainWindowLoadedEvent message)
        {
            TryAddTriggersToMainWindow();
        }
    }
}
