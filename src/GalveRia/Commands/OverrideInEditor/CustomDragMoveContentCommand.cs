/*
 * Blocks drag-moving content onto a read-only tagged region, and raises tags synchronization after
 * a move. UpdateUIState takes the drop Position and bounds-checks it against the document end. It
 * then looks for an anchor bookmark that contains the position and whose tag anchor in the current
 * document is read-only. Finding one disables the command. The subdocument scan is wrapped in a
 * begin/end update pair.
 */
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.DevExpressExtensions.Model;
using Common.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using System;

namespace GalveRia.Commands.OverrideInEditor
{
	internal sealed class CustomDragMoveContentCommand : DragMoveContentCommand
	{
		/// <summary>
		/// Supplies the current document's tag anchors for the read-only test. It is checked
		/// non-null at construction.
		/// </summary>
		private readonly ICurrentDocumentService _currentDocumentService;
		
		#region Construction

		public CustomDragMoveContentCommand(IRichEditControl control, ICurrentDocumentService currentDocumentService) : base(control)
		{
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

			_currentDocumentService = currentDocumentService;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Can only narrow the base state to disabled. Any early exit keeps the base value.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state)
		{
			base.UpdateUIState(state);

			var position = Position;

			if (position == null)
				return;

			var logPositionInt = position.LogPosition.ToInt();

			// If the drop is past the document end, for example an end of 50 and a drop at 51, the
			// method returns. A null Control or Document yields false here, so the null check
			// below catches it.
			if (Control?.Document?.Range.End.ToInt() < logPositionInt)
				return;

			var documentPosition = Control?.Document?.CreatePosition(logPositionInt);

			if (documentPosition == null)
				return;

			// Paired with EndUpdateDocument at the end. No return lies between the two calls.
			var subDocument = documentPosition.BeginUpdateDocument();

			switch (Control)
			{
				// The var case always matches, so this is an if in switch form. Comparing to true
				// treats nulls along the chain as not read-only.
				case var control when 
					subDocument?.Bookmarks.Select(b => b).Where(b => b.IsAnchorBookmark()).Any(b =>
							b.Range.Contains(documentPosition) &&
							_currentDocumentService.CurrentDocument?.TagAnchors.TryFind(b.GetTagAnchorId())?.IsReadOnly == true) == true:
					state.Enabled = false;
					break;
			}

			documentPosition.EndUpdateDocument(subDocument);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raises tags synchronization before the base end notification.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
