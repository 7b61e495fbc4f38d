/*
 * Extends the table tools group command so each completion raises the tag-synchronization event
 * before the base end-of-execution notification.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.Events;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.Utils.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ToolsTableCommandGroupCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomToolsTableCommandGroupCommand : ToolsTableCommandGroup
    {
        public CustomToolsTableCommandGroupCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised on every completion and before the base call, so subscribers run first, even
            // when nothing changed.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
