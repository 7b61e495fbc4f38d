/*
 * Clears out references to bookmarks that no longer exist anywhere in the current document.
 * Execute gathers the bookmark names of every segment and asks the orphan service which reference
 * fields point elsewhere, stopping if none do. Otherwise it deletes those fields, deletes
 * hyperlinks whose target equals one of the orphaned names, and marks the document dirty. All
 * three services work on the same current document, so the order of these calls matters.
 */
using EnsureThat;
using Bookmarks.Contracts;
using Bookmarks.Services.RemoveOrphanedBookmarks;
using Common.ServiceInfrastructure;
using Services.Contracts.CurrentDocument;
using System.Linq;

namespace Bookmarks.Services.Handlers
{
    internal sealed class RemoveOrphanedBookmarkReferencesCommandHandler : IRemoveOrphanedBookmarkReferencesCommandHandler
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IOrphanedBookmarksService _orphanedBookmarksService;
        private readonly IBookmarkFieldsService _bookmarkFieldsService;
        private readonly IBookmarkHyperlinksService _bookmarkHyperlinksService;

        public RemoveOrphanedBookmarkReferencesCommandHandler(
            ICurrentDocumentService currentDocumentService,
            IOrphanedBookmarksService orphanedBookmarksService,
            IBookmarkFieldsService bookmarkFieldsService,
            IBookmarkHyperlinksService bookmarkHyperlinksService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(orphanedBookmarksService, nameof(orphanedBookmarksService)).IsNotNull();
            Ensure.That(bookmarkFieldsService, nameof(bookmarkFieldsService)).IsNotNull();
            Ensure.That(bookmarkHyperlinksService, nameof(bookmarkHyperlinksService)).IsNotNull();
            _currentDocumentService = currentDocumentService;
            _orphanedBookmarksService = orphanedBookmarksService;
            _bookmarkFieldsService = bookmarkFieldsService;
            _bookmarkHyperlinksService = bookmarkHyperlinksService;
        }

        public void Execute(RemoveOrphanedBookmarkReferencesCommand command)
        {
            // Names of the bookmarks in all segments, as the fields service takes them; reference
            // fields to any other name count as orphaned.
            var allOrphanedBookmarkNames = _orphanedBookmarksService
                .GetAllOrphanedBookmarkNames(_currentDocumentService.CurrentDocument.DocumentSegments.GetAllSegments()
                    .SelectMany(s => s.Content.GetAllBookmarks())
                    .Select(b => b.Name));

            // With no orphaned reference fields the method returns before deleting anything or
            // setting IsDirty, so hyperlinks are not looked at either.
            if (allOrphanedBookmarkNames.Any() == false)
            {
                return;
            }

            // The names were gathered before this call because it deletes the very reference
            // fields they come from. Computed afterwards, the list would be empty and no hyperlink
            // would match.
            _bookmarkFieldsService.RemoveOrphanedBookmarkFields();
            _bookmarkHyperlinksService.RemoveHyperlinks(allOrphanedBookmarkNames);
            _currentDocumentService.CurrentDocument.IsDirty = true;
        }
    }
}
