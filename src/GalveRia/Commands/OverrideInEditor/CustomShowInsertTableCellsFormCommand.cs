/*
 * Wraps the insert-cells dialog so that the chosen insertion is announced before and after it
 * runs. The dialog callback maps the cell operation to an insertion type, opens a document update
 * batch and raises the executing event. The end notification raises the executed and tag events,
 * calls the base, and closes that batch. The command is enabled only for a selection suitable for
 * table operations.
 */
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Common.Helpers;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomShowInsertTableCellsFormCommand : ShowInsertTableCellsFormCommand
    {
        /// <summary>
        /// Records the insertion type from the callback. Its presence is the only signal
        /// NotifyEndCommandExecution uses to decide whether events are raised and EndUpdate is
        /// called.
        /// </summary>
        private EditTableCommandType? _editTableCommandType;

        public CustomShowInsertTableCellsFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // The base Enabled value is combined with the selection check. A non-WPF control
            // yields null == true, which is false, so the command is disabled.
            state.Enabled = state.Enabled
                            && (Control as RichEditControl)?.IsSelectionSuitableForTableOperations() == true;
        }


        protected override void ShowInsertDeleteTableCellsFormCallback(TableCellsParameters parameters, object callbackData)
        {
            // Uses the insertion mapping, unlike the delete commands, which use
            // GetDeletionCommandType.
            _editTableCommandType = TableCellOperationHelper.GetInsertionCommandType(parameters.CellOperation);

            // Keeps the insertion and the work done by executing-event handlers inside one update,
            // which is closed in NotifyEndCommandExecution.
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(_editTableCommandType.Value));

            base.ShowInsertDeleteTableCellsFormCallback(parameters, callbackData);
        }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            if (_editTableCommandType.HasValue)
            {
                DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(_editTableCommandType.Value));
                DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            }

            base.NotifyEndCommandExecution(state);

            // No recorded insertion means no BeginUpdate was opened, so EndUpdate is skipped to
            // keep the calls paired.
            if (!_editTableCommandType.HasValue)
            {
                return;
            }

            Control.Document.EndUpdate();
        }

    }
}
