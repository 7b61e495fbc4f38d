/*
 * Extends the table-options dialog command to raise the tag-synchronization event on completion,
 * before the base end-of-execution notification runs.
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
    /// ShowTableOptionsFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowTableOptionsFormCommand : ShowTableOptionsFormCommand
    {
        public CustomShowTableOptionsFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised on every completion, whatever the dialog changed, and before the base
            // handling.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
