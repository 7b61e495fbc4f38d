/*
 * Subclasses the accept-all-shown-changes command so that a tags-synchronization domain event is
 * raised at the end of each execution, before the inherited end-of-execution notification.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomAcceptAllChangesShownCommand : AcceptAllChangesShownCommand
    {
        public CustomAcceptAllChangesShownCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The event is raised first, and then the base notification is called.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
