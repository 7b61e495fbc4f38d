/*
 * Subclasses the delete-all-shown-comments command so that a tags-synchronization domain event is
 * raised whenever it finishes, before the inherited end-of-execution notification.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomDeleteAllCommentsShownCommand : DeleteAllCommentsShownCommand
    {
        public CustomDeleteAllCommentsShownCommand(IRichEditControl control)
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
