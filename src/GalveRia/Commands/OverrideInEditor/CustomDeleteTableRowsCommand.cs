/*
 * Wraps the editor's delete-table-rows command. It is enabled only when the selection passes an
 * extra table check. Execution runs inside one document update batch. Bookmark-reposition events
 * tagged DeleteRows are raised before and after the command, and tags synchronization is raised
 * after it. The start and end overrides share that batch, so they must stay paired.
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
	internal sealed class CustomDeleteTableRowsCommand : DeleteTableRowsCommand
	{
		#region Construction

		public CustomDeleteTableRowsCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Narrows the base enabled state and never widens it.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state)
		{
			base.UpdateUIStateCore(state);
			// Same as: base enabled AND Control is a RichEditControl AND
			// IsSelectionSuitableForTableOperations holds. For example, a control of another type
			// yields false even when the base says true.
			state.Enabled = state.Enabled && !(!(Control is RichEditControl richeEdit) || !richeEdit.IsSelectionSuitableForTableOperations());
		}

		/// <summary>
		/// The base start runs first, then BeginUpdate, then the DeleteRows executing event inside
		/// the batch.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			base.NotifyBeginCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(EditTableCommandType.DeleteRows));
		}

		/// <summary>
		/// EndUpdate comes after the events and the base end. It balances the BeginUpdate from the
		/// start override.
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
