/*
 * The menu variant of the split-cells dialog command. It is enabled only when the base allows it
 * and the selection suits table operations, and it raises the tag-synchronization event at the end
 * of execution.
 */
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.DevExpressExtensions;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;


namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowSplitTableCellsFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowSplitTableCellsFormMenuCommand : ShowSplitTableCellsFormMenuCommand
    {
        public CustomShowSplitTableCellsFormMenuCommand(IRichEditControl control)
            : base(control) { }


        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Both parts must be true. When Control is not the WPF RichEditControl, the
            // null-conditional gives null, and null == true disables the item.
            state.Enabled = state.Enabled
                            && (Control as RichEditControl)?.IsSelectionSuitableForTableOperations() == true;
        }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Sent before the base end-of-execution notification, so subscribers run first.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
