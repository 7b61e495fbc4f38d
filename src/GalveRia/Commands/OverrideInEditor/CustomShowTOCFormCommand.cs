/*
 * Raises the tag-synchronization event when the table-of-contents dialog command finishes, then
 * hands off to the base end-of-execution notification.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowTOCFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowTOCFormCommand : ShowTOCFormCommand
    {
        public CustomShowTOCFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Unconditional and ahead of the base call, so subscribers run even if the dialog
            // changed nothing.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
