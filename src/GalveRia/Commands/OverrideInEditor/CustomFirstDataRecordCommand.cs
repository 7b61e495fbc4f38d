/*
 * Extends the editor's first-data-record command so that ending it raises the tags-synchronization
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
	internal sealed class CustomFirstDataRecordCommand : FirstDataRecordCommand
	{
		#region Construction

		public CustomFirstDataRecordCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The event is raised before the base end notification.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
