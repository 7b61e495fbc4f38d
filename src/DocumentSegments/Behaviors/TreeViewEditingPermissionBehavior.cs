/*
 * Cancels tree item editing as soon as it starts on a document linked to a template. It also
 * cancels any edit in progress when a document is closing. The closing handler is a domain-event
 * registration, and EditStarted is subscribed weakly.
 */
using System.Windows;
using System.Windows.Interactivity;
using Data.Events;
using Common.Events;
using CommonServiceLocator;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewEditingPermissionBehavior : Behavior<RadTreeView>
    {
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            DomainEvents.Register<DocumentClosingEvent>(CancelCurrentEditing);
            WeakEventManager<RadTreeView, RadTreeViewItemEditedEventArgs>.AddHandler(AssociatedObject, nameof(AssociatedObject.EditStarted), OnEditStarted);
        }

        private void CancelCurrentEditing(DocumentClosingEvent _)
        {
            // Only the selected container's edit is cancelled; with nothing selected this does
            // nothing.
            AssociatedObject.SelectedContainer?.CancelEdit();
        }

        private void OnEditStarted(object sender, RadTreeViewItemEditedEventArgs e)
        {
            // Resolved at each edit start, so the link state at that moment decides.
            var currentDocumentState = ServiceLocator.Current.GetInstance<IDocumentEditorState>();

            if (!currentDocumentState.IsCurrentDocumentLinkedToTemplate)
            {
                return;
            }

            AssociatedObject.SelectedContainer?.CancelEdit();
        }
    }
}
