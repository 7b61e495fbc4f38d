/*
 * Extends the editor's delete-repeated-word command so that ending it raises the
 * tags-synchronization domain event. It makes no other change.
 */
using Common;
using Common.Events;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomDeleteRepeatedWordCommand : DeleteRepeatedWordCommand
	{
		#region Construction

		public CustomDeleteRepeatedWordCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raised before the base end notification rather than after it.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
