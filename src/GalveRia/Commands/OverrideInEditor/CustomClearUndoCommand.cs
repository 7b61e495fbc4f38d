/*
 * Subclasses the clear-undo command so that a tags-synchronization domain event is raised whenever
 * it finishes executing, before the inherited end-of-execution notification.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomClearUndoCommand : ClearUndoCommand
    {
        public CustomClearUndoCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // The event is raised once per completed execution, ahead of the base call.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
