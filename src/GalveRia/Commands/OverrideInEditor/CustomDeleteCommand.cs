/*
 * Runs the editor's delete command inside one document update batch, raising domain events around
 * it. The suppression-bookmarks executing event is raised before the deletion. The
 * suppression-bookmarks executed event and the tags-synchronization event are raised after it.
 */
using Common;
using Common.DevExpressExtensions.Model;
using Common.Events;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomDeleteCommand : DeleteCommand
	{
		#region Construction

		public CustomDeleteCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// BeginUpdate comes first, so the executing event and the base start both fall inside the
		/// batch. The direct cast assumes Control is the WPF RichEditControl and throws otherwise.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

            DomainEvents.Raise(new CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent());

            base.NotifyBeginCommandExecution(state);
		}

		/// <summary>
		/// Mirrors the start in reverse: both events and the base end run first and EndUpdate comes
		/// last, which closes the batch opened above.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent());

            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

            base.NotifyEndCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.EndUpdate();
		}

		#endregion
	}
}
