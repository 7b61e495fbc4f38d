/*
 * Guards drag-copying of external content. It turns the command off when the drop point lies
 * inside an anchor bookmark whose tag anchor is read-only in the current document. UpdateUIState
 * converts the drop Position into a document position, then scans the anchor bookmarks of the
 * subdocument under a begin/end update pair. The end notification raises the tags-synchronization
 * event. The injected current document service supplies the tag anchors for the read-only lookup.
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
	internal sealed class CustomDragCopyExternalContentCommand : DragCopyExternalContentCommand
	{
        /// <summary>
        /// Holds the tag anchors consulted by UpdateUIState; the constructor ensures it is
        /// non-null.
        /// </summary>
        private readonly ICurrentDocumentService _currentDocumentService;

        #region Construction

        public CustomDragCopyExternalContentCommand(IRichEditControl control, ICurrentDocumentService currentDocumentService) : base(control)
		{
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

			_currentDocumentService = currentDocumentService;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Only ever disables the base result. Returning early leaves whatever the base chose.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state)
		{
			base.UpdateUIState(state);

			var position = Position;

			if (position == null)
				return;

			var logPositionInt = position.LogPosition.ToInt();

			// Positions beyond the document end exit here. For example, an end of 12 and a drop at
			// 15 returns. A null Control or Document makes the comparison false, and the null
			// check below then returns.
			if (Control?.Document?.Range.End.ToInt() < logPositionInt)
				return;
			
			var documentPosition = Control?.Document?.CreatePosition(logPositionInt);

			if (documentPosition == null)
				return;

			// Reached only after every early return, so this begin always has its matching
			// EndUpdateDocument below.
			var subDocument = documentPosition.BeginUpdateDocument();
			
			switch (Control)
			{
				// The var pattern matches unconditionally, so only the guard decides. The guard
				// uses == true so that a null subdocument, a missing tag anchor or a null current
				// document all count as not read-only.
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
		/// Tags synchronization is raised before the base end notification.
		/// </summary>
		protected override void NotifyEndCommandExecution(ICommandUIState state)
		{
			DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

			base.NotifyEndCommandExecution(state);
		}

		#endregion
	}
}
