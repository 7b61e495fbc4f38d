/*
 * A trigger action that turns a raised interaction request into a modal dialog. Invoke ignores any
 * parameter that is not InteractionRequestedEventArgs. It then asks the subclass for a window,
 * ties the request's callback to the window's Closed event, and passes interaction params to
 * interaction-aware content. Last, it blocks in ShowDialog. The callback therefore runs once,
 * after the user closes the dialog; with AsyncInteractionRequest, that is when the caller's
 * awaited callback starts.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    // ReSharper disable once InconsistentNaming
    public abstract class InteractionDialogActionBase : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            if (!(parameter is InteractionRequestedEventArgs args))
                return;

            var interactionDialog = GetInteractionDialog(args.Context);

            // The callback must be wired before ShowDialog, which blocks until the window has
            // already closed.
            InitCallback(args, interactionDialog);
            // Runs after GetInteractionDialog, so a Content filled in from a resolved view is
            // already in place.
            NotifyInteractionAwareComponents(args.Context);

            ShowDialog(interactionDialog);
        }

        // ReSharper disable once TooManyArguments
        private void InitCallback(InteractionRequestedEventArgs args, Window interactionDialog)
        {
            var callback = args.Callback;
            EventHandler handler = null;

            // ReSharper disable once VariableHidesOuterVariable
            handler = (o, e) =>
            {
                // The handler removes itself first so the window drops the closure. The callback
                // runs however the dialog was closed, confirmed or cancelled.
                interactionDialog.Closed -= handler;
                callback();
            };

            interactionDialog.Closed += handler;
        }

        protected abstract Window GetInteractionDialog(INotification notification);

        private void NotifyInteractionAwareComponents(INotification notification)
        {
            // Leaves early for notifications without params or with null params. Otherwise only
            // the notification's Content is offered the params, and only if it implements
            // IInteractionAware.
            if (!(notification is INotificationWithParams withParams) || withParams.InteractionParams is null)
                return;

            (withParams.Content as IInteractionAware)?.OnInteractionRequested(withParams.InteractionParams);
        }

        private void ShowDialog(Window interactionDialog)
        {
            // Modal: blocks the caller until the window closes, which fires the Closed handler set
            // up in InitCallback.
            interactionDialog.ShowDialog();
        }
    }
}
