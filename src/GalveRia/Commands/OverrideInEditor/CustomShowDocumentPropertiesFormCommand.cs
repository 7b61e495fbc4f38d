/*
 * Raises the tag-synchronization event after the document-properties dialog finishes, before
 * handing control to the base end-of-execution notification.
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
    /// ShowDocumentPropertiesCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowDocumentPropertiesFormCommand : ShowDocumentPropertiesFormCommand
    {
        public CustomShowDocumentPropertiesFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised before the base call, so subscribers run before the base end-of-execution
            // handling.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
