/*
 * Extends the editor's delete-one-comment command so that ending it raises the
 * tags-synchronization domain event. Nothing else about the command changes.
 */
using Common;
using Common.Events;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomDeleteOneCommentCommand : DeleteOneCommentCommand
	{
		#region Construction

		public CustomDeleteOneCommentCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raised ahead of the base end notification, so handlers run before the base command
		/// finishes its end step.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
