/*
 * Wraps the editor's delete-table command. It is disabled unless the selection passes an extra
 * table check. A single document update batch spans from the start override to the end override.
 * Bookmark-reposition events tagged DeleteTable are raised before and after the command, and the
 * tags-synchronization event is raised after it.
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
	internal sealed class CustomDeleteTableCommand : DeleteTableCommand
	{
		#region Construction

		public CustomDeleteTableCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Can only turn enabled off, on top of what the base decided.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state)
		{
			base.UpdateUIStateCore(state);
			// Reduces to: base enabled, Control is a RichEditControl, and
			// IsSelectionSuitableForTableOperations is true. Any false gives false.
			state.Enabled = state.Enabled && !(!(Control is RichEditControl richeEdit) || !richeEdit.IsSelectionSuitableForTableOperations());
		}

		/// <summary>
		/// Opens the update batch after the base start. The DeleteTable executing event is raised
		/// inside it.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			base.NotifyBeginCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(EditTableCommandType.DeleteTable));
		}

		/// <summary>
		/// Events and the base end run before EndUpdate, so the batch stays open until the very
		/// last step.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutedEvent(EditTableCommandType.DeleteTable));
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.EndUpdate();
		}

		#endregion
	}
}
