/*
 * Raises the tag-synchronization event at the end of the notes command, before the base
 * end-of-execution notification runs.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowNotesCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowNotesCommand : ShowNotesCommand
    {
        public CustomShowNotesCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Unconditional. Subscribers receive it even when the command changed nothing, and
            // they run before the base call.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
