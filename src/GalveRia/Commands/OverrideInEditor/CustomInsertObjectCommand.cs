/*
 * Extends the editor's insert-object command to raise a
 * CommandThatRequiresTagsSynchronizationExecutedEvent through DomainEvents when execution ends.
 * The event is raised before the base end notification.
 */
using Common.Events;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomInsertObjectCommand : InsertObjectCommand
    {
        public CustomInsertObjectCommand(IRichEditControl control) : base(control)
        { }

        protected override void NotifyEndCommandExecution(DevExpress.Utils.Commands.ICommandUIState state)
        {
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
