/*
 * Copies the rich text box's active document editor type into a shared service each time the text
 * box reports a change, so code reading that service follows the editor in use.
 */
using System.Windows;
using System.Windows.Interactivity;
using CommonServiceLocator;
using Services.Presentation.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.UI;

namespace DocumentSegments.Behaviors
{
    public sealed class ActiveDocumentEditorTypeMonitorBehavior : Behavior<RadRichTextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // A weak handler keeps the service subscription from holding the text box alive.
            WeakEventManager<RadRichTextBox, ActiveDocumentEditorChangedEventArgs>.AddHandler(AssociatedObject, nameof(AssociatedObject.ActiveDocumentEditorChanged), AssociatedObject_ActiveDocumentEditorChanged);
        }

        private void AssociatedObject_ActiveDocumentEditorChanged(object sender, ActiveDocumentEditorChangedEventArgs eventArgs)
        {
            // The service is resolved on every change rather than stored, so the behavior keeps no
            // reference to it.
            var service = ServiceLocator.Current.GetInstance<IDocumentEditorTypeService>();

            // The new type overwrites the old value unconditionally, with no comparison.
            service.EditorType = eventArgs.DocumentEditorType;
        }
    }
}
