/*
 * The menu variant of the table-properties dialog command. It raises the tag-synchronization event
 * as execution ends, then runs the base end-of-execution notification.
 */
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowTablePropertiesFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowTablePropertiesFormMenuCommand : ShowTablePropertiesFormMenuCommand
    {
        public CustomShowTablePropertiesFormMenuCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised unconditionally, so it fires even when the dialog left the table unchanged,
            // and always ahead of the base call.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
