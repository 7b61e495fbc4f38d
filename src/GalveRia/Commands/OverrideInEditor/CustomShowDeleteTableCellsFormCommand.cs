/*
 * Wraps the editor's delete-cells dialog so that the chosen deletion is announced before and after
 * it runs. The document is held in one update batch from the dialog callback until the
 * end-of-execution notification. The command is enabled only when the selection is suitable for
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
using DevExpress.Xpf.RichEdit;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomShowDeleteTableCellsFormCommand : ShowDeleteTableCellsFormCommand
    {
        /// <summary>
        /// Set in the dialog callback from the chosen cell operation. A value here tells
        /// NotifyEndCommandExecution to raise the completion events and to close the update batch
        /// that the callback opened.
        /// </summary>
        private EditTableCommandType? _editTableCommandType;

        public CustomShowDeleteTableCellsFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Keeps the base result and adds the selection check. If Control is not the WPF
            // RichEditControl, the null-conditional gives null, null == true is false, and the
            // command is disabled.
            state.Enabled = state.Enabled
                            && (Control as RichEditControl)?.IsSelectionSuitableForTableOperations() == true;
        }


        protected override void ShowInsertDeleteTableCellsFormCallback(TableCellsParameters parameters, object callbackData)
        {
            _editTableCommandType = TableCellOperationHelper.GetDeletionCommandType(parameters.CellOperation);

            // Opened before the executing event and the base deletion so that both run inside one
            // batch. The matching EndUpdate is in NotifyEndCommandExecution.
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

            // With no recorded operation the callback did not run, so there is no open BeginUpdate
            // to close.
            if (!_editTableCommandType.HasValue)
            {
                return;
            }

            Control.Document.EndUpdate();
        }
    }
}
