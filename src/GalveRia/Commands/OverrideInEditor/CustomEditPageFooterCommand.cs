/*
 * Extends the editor's edit-page-footer command so that ending it raises the tags-synchronization
 * domain event. It makes no other change.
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
	internal sealed class CustomEditPageFooterCommand : EditPageFooterCommand
	{
		#region Construction

		public CustomEditPageFooterCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raised ahead of base.NotifyEndCommandExecution.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
