/*
 * Deletes row or column suppression markers for the current table selection after the user
 * confirms. The command is enabled only when the base conditions hold and at least one selected
 * row or column first cell carries a marker of the requested type. On a Yes answer, each such
 * marker is removed from the document's suppression registry and from the sub-document's bookmarks
 * inside one editor update, and the document is marked dirty.
 */
using GalveRia.Commands.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Common.DevExpressExtensions;
using Common.Extensions;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;

namespace GalveRia.Commands.Suppression
{
    /// <summary>
    /// Adds a message service to the base dependencies for the confirmation prompt.
    /// </summary>
    internal sealed class DeleteContentSuppressionMarkerCommand : ChangeContentSuppressionMarkerCommandBase, IDeleteContentSuppressionMarkerCommand
    {
        private readonly IMessageService _messageService;

        public DeleteContentSuppressionMarkerCommand(ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService currentDocumentEditorService,
            IDocumentEditorState documentEditorState, IMessageService messageService) : base(currentDocumentService,
            currentDocumentEditorService, documentEditorState)
        {
            Ensure.That(messageService, "messageService").IsNotNull();
            _messageService = messageService;
        }

        protected override void DoChangeContentSuppressionMarker(Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            var (confirmationMessageTitle, confirmationMessage) = GetMessageServiceParams(contentSuppressionType);
            // Any answer other than Yes, including closing the dialog, leaves the document
            // untouched.
            if (_messageService.ShowQuestion(confirmationMessage, confirmationMessageTitle, false) != MessageBoxResult.Yes)
            {
                return;
            }

            var document = CurrentDocumentService.CurrentDocument;
            // BeginUpdate and EndUpdate bracket all removals so the editor applies them as one
            // batch.
            CurrentDocumentEditorService.CurrentDocumentEditor.Document.BeginUpdate();
            CurrentDocumentEditorService.CurrentDocumentEditor.Document.UpdateCurrentSubDocument(sd =>
            {
                // Markers are collected inside the callback, one per first cell of each selected
                // row or column that has a matching bookmark.
                var markers = GetSuppressionMarkersToDelete(sd, contentSuppressionType);
                foreach (var marker in markers)
                {
                    // The registry entry, keyed by bookmark name and current segment id, and the
                    // bookmark itself are both removed, so neither outlives the other.
                    document.SuppressionBookmarks.Remove(marker.Name, document.CurrentSegment.SegmentId);
                    sd.Bookmarks.Remove(marker);
                }
            });
            CurrentDocumentEditorService.CurrentDocumentEditor.Document.EndUpdate();
            // The dirty flag is set even when no marker was found inside the update.
            document.MakeDirty();
        }

        protected override bool CanChangeContentSuppressionMarker(Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // The marker query runs on every availability check, so enabling also requires at
            // least one first cell that holds a matching bookmark.
            return base.CanChangeContentSuppressionMarker(contentSuppressionType) &&
                   GetFirstCellsWithSuppressionBookmarks(contentSuppressionType).Any();
        }

        private static (string Title, string Message) GetMessageServiceParams(
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // Any type other than row suppression gets the column texts.
            return contentSuppressionType == Common.Enums.ContentSuppressionType.RowSuppression ?
                (Resources.DeleteContentSuppressionMarkerCommandRowConfirmationMessageTitle, Resources.DeleteContentSuppressionMarkerCommandRowConfirmationMessage) :
                (Resources.DeleteContentSuppressionMarkerCommandColumnConfirmationMessageTitle, Resources.DeleteContentSuppressionMarkerCommandColumnConfirmationMessage);
        }

        private IEnumerable<Bookmark> GetSuppressionMarkersToDelete(SubDocument subDocument,
            Common.Enums.ContentSuppressionType contentSuppressionType)
        {
            // Each first cell contributes exactly one bookmark, the first one matching the type,
            // so extra matching bookmarks in the same cell stay.
            return GetFirstCellsWithSuppressionBookmarks(subDocument, contentSuppressionType)
                .Select((c) => { return GetSuppressionBookmark(subDocument, c, contentSuppressionType); }).ToReadOnly();
        }
    }
}
