/*
 * Context-menu variant of delete-table-columns with the same additions as the ribbon form. The
 * command is enabled only when the selection passes an extra table check. Execution is bracketed
 * by a document update batch. Bookmark-reposition events tagged DeleteColumns are raised around
 * the command, and the tags-synchronization event is raised at the end. BeginUpdate in the start
 * override is balanced by EndUpdate in the end override.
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
	internal sealed class CustomDeleteTableColumnsMenuCommand : DeleteTableColumnsMenuCommand
	{
		#region Construction

		public CustomDeleteTableColumnsMenuCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Further restricts the base enabled state and never re-enables a disabled command.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state)
		{
			base.UpdateUIStateCore(state);
			// Equivalent to: base enabled AND Control is a RichEditControl AND the selection
			// passes IsSelectionSuitableForTableOperations. If Control is some other type, the
			// result is false.
			state.Enabled = state.Enabled && !(!(Control is RichEditControl richeEdit) || !richeEdit.IsSelectionSuitableForTableOperations());
		}

		/// <summary>
		/// The base start runs first, then the batch opens, then the executing event is raised
		/// inside it.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			base.NotifyBeginCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(EditTableCommandType.DeleteColumns));
		}

		/// <summary>
		/// Both events and the base end run inside the batch. EndUpdate is last, which balances the
		/// BeginUpdate from the start.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(EditTableCommandType.DeleteColumns));
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.EndUpdate();
		}

		#endregion
	}
}
