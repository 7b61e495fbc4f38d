/*
 * Overrides the split-cells dialog command to require a selection suitable for table operations,
 * and raises the tag-synchronization event when it ends.
 */
using Services.Contracts.Events;
using Common.DevExpressExtensions;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowSplitTableCellsFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowSplitTableCellsFormCommand : ShowSplitTableCellsFormCommand
    {
        public CustomShowSplitTableCellsFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Combines the base result with the selection check. A control that is not the WPF
            // RichEditControl gives null == true, which is false, so the command is disabled.
            state.Enabled = state.Enabled
                            && (Control as RichEditControl)?.IsSelectionSuitableForTableOperations() == true;
        }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised before the base call on every completion.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
