/*
 * Raises the tag-synchronization event each time the insert-merge-field dialog command ends, then
 * defers to the base end-of-execution notification.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowInsertMergeFieldFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowInsertMergeFieldFormCommand : ShowInsertMergeFieldFormCommand
    {
        public CustomShowInsertMergeFieldFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised unconditionally and before the base call, so subscribers run first even when
            // the dialog made no change.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
