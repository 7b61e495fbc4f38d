/*
 * Same flow as the toolbar delete-cells command, applied to its menu variant. The dialog callback
 * records the deletion type, opens a document update batch and raises the executing event before
 * the base deletion. The end notification raises the executed and tag events, lets the base
 * finish, and then closes the batch.
 */
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Enums;
using Common.Helpers;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomShowDeleteTableCellsFormMenuCommand : ShowDeleteTableCellsFormMenuCommand
    {
        /// <summary>
        /// Holds the deletion type chosen in the callback. Null means the callback never ran in
        /// this command, and in that case NotifyEndCommandExecution raises nothing and skips
        /// EndUpdate.
        /// </summary>
        private EditTableCommandType? _editTableCommandType;

        public CustomShowDeleteTableCellsFormMenuCommand(IRichEditControl control)
            : base(control) { }

        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Both conditions must hold. A control that is not the WPF RichEditControl turns the
            // check into null == true, which is false, so the menu item is disabled.
            state.Enabled = state.Enabled
                            && (Control as RichEditControl)?.IsSelectionSuitableForTableOperations() == true;
        }


        protected override void ShowInsertDeleteTableCellsFormCallback(TableCellsParameters parameters, object callbackData)
        {
            _editTableCommandType = TableCellOperationHelper.GetDeletionCommandType(parameters.CellOperation);

            // Begun here and ended only in NotifyEndCommandExecution, so the deletion and any
            // changes made by handlers of the executing event are grouped into one update.
            Control.Document.BeginUpdate();
            DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(_editTableCommandType.Value));

            base.ShowInsertDeleteTableCellsFormCallback(parameters, callbackData);
        }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            if (_editTableCommandType.HasValue)
            {
                // Raised before the base end notification while the batch is still open, so
                // handlers see the document before EndUpdate.
                DomainEvents.Raise(
                            new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(
                                    _editTableCommandType.Value));
                DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            }

            base.NotifyEndCommandExecution(state);

            // Same test as HasValue. It skips EndUpdate when no BeginUpdate was issued in the
            // callback.
            if (_editTableCommandType == null)
            {
                return;
            }

            Control.Document.EndUpdate();
        }
    }
}
