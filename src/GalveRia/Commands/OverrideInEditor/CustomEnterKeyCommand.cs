/*
 * Runs the editor's Enter-key command inside one document update batch and raises domain events
 * around it. An anchor-bookmark reposition executing event is raised at the start. At the end it
 * raises tags synchronization and then the matching executed event. BeginUpdate in the start
 * override is balanced by EndUpdate in the end override.
 */
using Common;
using Common.Events;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomEnterKeyCommand : EnterKeyCommand
	{
		#region Construction

		public CustomEnterKeyCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The base start runs before BeginUpdate, and the executing event is raised inside the
		/// batch. The direct cast assumes Control is a RichEditControl.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			base.NotifyBeginCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

			DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutingEvent());
		}

		/// <summary>
		/// Tags synchronization is raised before the reposition-executed event. EndUpdate comes
		/// after the base end, which closes the batch last.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
			DomainEvents.Raise(new CommandThatRequiresAnchorBookmarkRepositionExecutedEvent());

			base.NotifyEndCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.EndUpdate();
		}

		#endregion
	}
}
