/*
 * Context-menu form of delete-table-rows with the same extra checks. The command is enabled only
 * when the selection passes an additional table test. One document update batch spans its
 * execution. Bookmark-reposition events tagged DeleteRows are raised around it, and the
 * tags-synchronization event is raised at the end. The start and end overrides share the batch.
 */
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomDeleteTableRowsMenuCommand : DeleteTableRowsMenuCommand
	{
		#region Construction

		public CustomDeleteTableRowsMenuCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Only ever turns the base enabled state off.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state)
		{
			base.UpdateUIStateCore(state);
			// Reduces to three conditions that must all hold: base enabled, Control is a
			// RichEditControl, and the selection passes IsSelectionSuitableForTableOperations.
			state.Enabled = state.Enabled && !(!(Control is RichEditControl richeEdit) || !richeEdit.IsSelectionSuitableForTableOperations());
		}

		/// <summary>
		/// The batch opens after the base start, and the DeleteRows executing event is raised
		/// inside it.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			base.NotifyBeginCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(EditTableCommandType.DeleteRows));
		}

		/// <summary>
		/// Both events and the base end fall inside the batch. EndUpdate last closes it.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(EditTableCommandType.DeleteRows));
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

            base.NotifyEndCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.EndUpdate();
		}

		#endregion
	}
}
