/*
 * Subclass of the editor's delete-non-empty-selection command that adds only one step: it raises
 * the tags-synchronization domain event when the command ends.
 */
using Common;
using Common.Events;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands.Internal;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomDeleteNonEmptySelectionCommand : DeleteNonEmptySelectionCommand
	{
		#region Construction

		public CustomDeleteNonEmptySelectionCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The event goes out before base.NotifyEndCommandExecution, not after it.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

            base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
