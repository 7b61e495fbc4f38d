/*
 * Raises the tag-synchronization event as the numbering-list form command ends, before the base
 * end-of-execution notification.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowNumberingListCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowNumberingListFormCommand : ShowNumberingListFormCommand
    {
        public CustomShowNumberingListFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Runs on every completion, whether or not the numbering changed, and ahead of the
            // base call.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
