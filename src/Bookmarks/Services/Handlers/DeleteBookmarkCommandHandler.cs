/*
 * Deletes one named bookmark from a single segment of a stored document while keeping the user's
 * selection. Execute looks up the document and the segment by id and gets an editor for the
 * segment content. It then snapshots the selection ranges, deletes the bookmark through the
 * editor, and restores the selection from the snapshot.
 */
using Bookmarks.Services.CommandsAndQueries;
using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using Data.Interfaces;
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Selection;
using Common.TelerikExtensions;

namespace Bookmarks.Services.Handlers
{
    internal sealed class DeleteBookmarkCommandHandler : IDeleteBookmarkCommandHandler
    {
        public DeleteBookmarkCommandHandler(
            IRatDocumentsRepository documentsRepository,
            IRadDocumentEditorFactory documentEditorFactory)
        {
            EnsureArg.IsNotNull(documentsRepository, nameof(documentsRepository));
            EnsureArg.IsNotNull(documentEditorFactory, nameof(documentEditorFactory));
            _documentsRepository = documentsRepository;
            _documentEditorFactory = documentEditorFactory;
        }

        private readonly IRatDocumentsRepository _documentsRepository;
        private readonly IRadDocumentEditorFactory _documentEditorFactory;

        public void Execute(DeleteBookmarkCommand command)
        {
            EnsureArg.IsNotNull(command, nameof(command));
            var segment = GetSegment(command.DocumentId, command.SegmentId);
            var editor = GetDocumentEditor(segment);
            // ToList copies the ranges now. A lazy query would only be read after the deletion,
            // when the selection may already have changed, and the restore would not bring back
            // the earlier state.
            var selectionRanges = GetSelectionRanges(editor);
            editor.DeleteBookmark(command.BookmarkName);
            RestoreSelection(editor, selectionRanges);
        }

        /// <summary>
        /// The segment id is looked up only within the document found by documentId.
        /// </summary>
        private IRaSegmentContent GetSegment(Guid documentId, Guid segmentId)
        {
            return _documentsRepository.Find(documentId).DocumentSegments.Find(segmentId);
        }

        private IDocumentEditor GetDocumentEditor(IRaSegmentContent segment)
        {
            return _documentEditorFactory.GetRadDocumentEditor(segment.Content);
        }

        private static IEnumerable<SelectionRange> GetSelectionRanges(IDocumentEditor editor)
        {
            return editor.Document.Selection.Ranges.ToList();
        }

        private static void RestoreSelection(IDocumentEditor editor, IEnumerable<SelectionRange> selectionRanges)
        {
            editor.Document.Selection.RestoreBasedOnSeletionRanges(selectionRanges);
        }
    }
}
