/*
 * Moves focus between docking panes whenever a FocusChangeRequestedEvent is raised through
 * DomainEvents. The handler runs through Dispatcher.Invoke, so the focus change happens on the UI
 * thread whichever thread raised the event.
 */
using System.Windows.Interactivity;
using Common.Events;
using Common.Helpers;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public sealed class PaneFocusBehavior : Behavior<RadDocking>
    {
        protected override void OnAttached()
        {
            DomainEvents.Register<FocusChangeRequestedEvent>(Handle);
        }

        private void Handle(FocusChangeRequestedEvent @event)
        {
            Dispatcher.Invoke(() =>
            {
                Common.Helpers.AvalonDock.FocusManager.SetPaneFocus(AssociatedObject, @event.FocusTarget);
            });
        }
    }
}
