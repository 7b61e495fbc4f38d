/*
 * Extends the context-menu variant of the delete-one-comment command. Ending it raises the
 * tags-synchronization domain event, and all other behaviour stays with the base.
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
	internal sealed class CustomDeleteOneCommentContentMenuCommand : DeleteOneCommentContentMenuCommand
	{
		#region Construction

		public CustomDeleteOneCommentContentMenuCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The domain event precedes base.NotifyEndCommandExecution, the same order used by the
		/// other overridden editor commands.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
