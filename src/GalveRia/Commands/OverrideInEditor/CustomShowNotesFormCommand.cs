/*
 * Raises the tag-synchronization event whenever the notes form command ends, then lets the base
 * end-of-execution notification run.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowNotesFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowNotesFormCommand : ShowNotesFormCommand
    {
        public CustomShowNotesFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised before the base call on every completion, with no check of what the form
            // changed.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
