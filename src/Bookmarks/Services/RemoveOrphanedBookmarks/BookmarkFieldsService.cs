/*
 * Deletes, across every segment of the current document, each reference field whose bookmark name
 * matches no bookmark in any segment. The set of existing names is built once for the whole
 * document, so a field that points to a bookmark in another segment is kept. Each segment's
 * orphaned field starts then come from the orphan service and are removed with an editor on that
 * segment's content.
 */
using EnsureThat;
using Services.Contracts.CurrentDocument;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;

namespace Bookmarks.Services.RemoveOrphanedBookmarks
{
    internal sealed class BookmarkFieldsService : IBookmarkFieldsService
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IOrphanedBookmarksService _orphanedBookmarksService;

        public BookmarkFieldsService(
            ICurrentDocumentService currentDocumentService,
            IOrphanedBookmarksService orphanedBookmarksService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(orphanedBookmarksService, nameof(orphanedBookmarksService)).IsNotNull();
            _currentDocumentService = currentDocumentService;
            _orphanedBookmarksService = orphanedBookmarksService;
        }

        public void RemoveOrphanedBookmarkFields()
        {
            // Names of the bookmarks in all segments; reference fields to any other name
            // count as orphaned and are deleted.
            var allBookmarckNames = new HashSet<string>(
                _currentDocumentService.CurrentDocument.DocumentSegments.GetAllSegments()
                    .SelectMany(s => s.Content.GetAllBookmarks())
                    .Select(b => b.Name));
            foreach (var segment in _currentDocumentService.CurrentDocument.DocumentSegments.GetAllSegments())
            {
                RemoveOrphanedBookmarkFieldsFromSegment(
                    segment,
                    _orphanedBookmarksService.GetOrphanedBookmarkFieldsFromSegment(
                        allBookmarckNames,
                        segment));
            }
        }

        private void RemoveOrphanedBookmarkFieldsFromSegment(
            Data.DocumentSegments.IRaSegmentContent segment,
            IReadOnlyCollection<FieldRangeStart> orphanedBookmarkFields)
        {
            // Segments without orphaned fields get no editor at all.
            if (orphanedBookmarkFields.Any() == false)
            {
                return;
            }

            var editor = new RadDocumentEditor(segment.Content);
            // The list was fully built before this loop, because the orphan service goes through
            // ToDictionary, so deleting ranges does not disturb the sequence being iterated.
            foreach (var field in orphanedBookmarkFields)
            {
                editor.DeleteAnnotationRange(field);
            }
        }
    }
}
