/*
 * Subclasses the accept bar-item command so that a tags-synchronization domain event is raised
 * when it finishes executing, before the inherited end-of-execution notification.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomAcceptChangeCommand : AcceptBarItemCommand
    {
        public CustomAcceptChangeCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The event is raised first; the base notification follows it.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
