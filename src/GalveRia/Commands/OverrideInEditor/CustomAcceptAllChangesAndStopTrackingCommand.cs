/*
 * Subclasses the editor's accept-all-changes-and-stop-tracking command so that each time it
 * finishes executing, a tags-synchronization domain event is raised before the inherited
 * end-of-execution handling runs.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomAcceptAllChangesAndStopTrackingCommand : AcceptAllChangesAndStopTracking
    {
        public CustomAcceptAllChangesAndStopTrackingCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The event goes out before the base notification is called, not after it.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
