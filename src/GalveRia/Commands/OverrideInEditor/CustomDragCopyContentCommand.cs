/*
 * Disables drag-copying of content onto a read-only tagged region, and raises tags synchronization
 * after a copy. UpdateUIState maps the drop Position to a document position. It then checks
 * whether any anchor bookmark containing that position belongs to a tag anchor that the current
 * document marks read-only. If so, the command is disabled. The current document service is
 * injected and used only for that lookup.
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
	internal sealed class CustomDragCopyContentCommand : DragCopyContentCommand
	{
		/// <summary>
		/// Used to find tag anchors by id; the constructor guarantees it is non-null.
		/// </summary>
		private readonly ICurrentDocumentService _currentDocumentService;
		
		#region Construction

		public CustomDragCopyContentCommand(IRichEditControl control, ICurrentDocumentService currentDocumentService) : base(control)
		{
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

			_currentDocumentService = currentDocumentService;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Starts from the base state and can only switch it off. Each early return keeps the base
		/// decision unchanged.
		/// </summary>
		public override void UpdateUIState(ICommandUIState state)
		{
			base.UpdateUIState(state);

			var position = Position;

			if (position == null)
				return;

			var logPositionInt = position.LogPosition.ToInt();

			// A drop position past the document end leaves the state as the base set it. For
			// example, an end of 30 and a drop at 40 returns here. If Control or Document is null,
			// the lifted comparison is false, and the null check below handles that case.
			if (Control?.Document?.Range.End.ToInt() < logPositionInt)
				return;

			var documentPosition = Control?.Document?.CreatePosition(logPositionInt);

			if (documentPosition == null)
				return;

			// Every return above happens before this point, so each BeginUpdateDocument here is
			// balanced by the EndUpdateDocument at the end.
			var subDocument = documentPosition.BeginUpdateDocument();

			switch (Control)
			{
				// The var pattern always matches, so this acts as an if. Comparing to true treats
				// a null subdocument, or a tag anchor id not found, as not read-only.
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
