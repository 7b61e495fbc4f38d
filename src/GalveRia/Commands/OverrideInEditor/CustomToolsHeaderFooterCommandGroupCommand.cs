/*
 * Extends the header-and-footer tools group command to raise the tag-synchronization event when it
 * ends, ahead of the base notification.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ToolsHeaderFooterCommandGroupCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomToolsHeaderFooterCommandGroupCommand : ToolsHeaderFooterCommandGroup
    {
        public CustomToolsHeaderFooterCommandGroupCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Unconditional. Subscribers receive it on every completion and before the base
            // end-of-execution handling.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
