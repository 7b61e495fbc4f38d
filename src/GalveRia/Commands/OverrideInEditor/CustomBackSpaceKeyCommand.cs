/*
 * Runs the backspace command inside a document update batch and brackets it with domain events: a
 * bookmark-deletion-suppression event as execution starts, then its matching executed event and a
 * tags-synchronization event as it ends.
 */
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomBackSpaceKeyCommand : BackSpaceKeyCommand
    {
        public CustomBackSpaceKeyCommand(IRichEditControl control) : base(control) { }

        protected override void NotifyBeginCommandExecution(ICommandUIState state)
        {
            // The batch is opened here and closed only at the end of NotifyEndCommandExecution, so
            // these two overrides must run as a pair.
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent());

            base.NotifyBeginCommandExecution(state);
        }

        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent());
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);

            // The batch is closed after the base end notification, so the inherited handling also
            // runs inside it.
            Control.Document.EndUpdate();
        }
    }
}
