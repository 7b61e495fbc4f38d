/*
 * Extends the split-table command so each completion raises the tag-synchronization event before
 * the base end-of-execution notification.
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
    /// SplitTableCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomSplitTableCommand : SplitTableCommand
    {
        public CustomSplitTableCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised on every completion, ahead of the base call, whether or not a split happened.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
