/*
 * Extends the hyperlink dialog command so that, whenever it finishes, a tag-synchronization event
 * is raised ahead of the base end-of-execution notification.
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
    internal sealed class CustomShowHyperlinkFormCommand : ShowHyperlinkFormCommand
    {
        public CustomShowHyperlinkFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised on every completion, with no check of what the dialog changed.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
