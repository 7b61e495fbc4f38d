/*
 * Subclasses the create-field command so that a tags-synchronization domain event is raised
 * whenever it completes, before the inherited end-of-execution notification.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomCreateFieldCommand : CreateFieldCommand
    {
        public CustomCreateFieldCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The event precedes the base end notification.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
