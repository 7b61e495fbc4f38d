/*
 * Subclasses the close-page-header/footer command so that a tags-synchronization domain event is
 * raised each time it completes, ahead of the inherited end-of-execution handling.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomClosePageHeaderFooterCommand : ClosePageHeaderFooterCommand
    {
        public CustomClosePageHeaderFooterCommand(IRichEditControl control)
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
