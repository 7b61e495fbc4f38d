/*
 * Adjusts the editor's delete-table-columns command in two ways. It is enabled only when the
 * selection passes an extra table check, and it brackets execution with a document update batch.
 * It raises a bookmark-reposition executing event tagged DeleteColumns at the start. At the end it
 * raises the matching executed event and the tags-synchronization event. The begin and end
 * overrides must pair up: BeginUpdate in one is balanced by EndUpdate in the other.
 */
using System.Windows.Controls;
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
	internal sealed class CustomDeleteTableColumnsCommand : DeleteTableColumnsCommand
	{
		#region Construction

		public CustomDeleteTableColumnsCommand(IRichEditControl control) : base(control)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Can only narrow the base result, never enable what the base disabled.
		/// </summary>
		protected override void UpdateUIStateCore(ICommandUIState state)
		{
			base.UpdateUIStateCore(state);
			// The double negation reduces to: the base says enabled, Control is a RichEditControl,
			// and IsSelectionSuitableForTableOperations returns true. For example, base true but
			// the selection fails the check gives false.
			state.Enabled = state.Enabled && !(!(Control is RichEditControl richeEdit) || !richeEdit.IsSelectionSuitableForTableOperations());
		}

		/// <summary>
		/// The base start runs before BeginUpdate here, unlike the plain delete command. The
		/// executing event is raised inside the batch.
		/// </summary>
		protected override void NotifyBeginCommandExecution(ICommandUIState state)
		{
			base.NotifyBeginCommandExecution(state);

			var subDocument = ((RichEditControl)Control).Document as SubDocument;
			subDocument?.BeginUpdate();

			DomainEvents.Raise(new CommandThatRequiresBookmarkRepositionInTableExecutingEvent(EditTableCommandType.DeleteColumns));
		}

		/// <summary>
		/// The executed event, the tags event and the base end all run before EndUpdate, which
		/// closes the batch opened at the start.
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
