/*
 * Wraps inserting a named bookmark as a UI command. A payload of document id and bookmark name is
 * checked when it is built. Executing the command passes both values to a service-layer insert
 * command, which the document references service runs. Unlike delete, the payload carries no
 * segment id.
 */
using EnsureThat;
using Common.Commands;
using Bookmarks.Services;
using Bookmarks.Services.CommandsAndQueries;

namespace Bookmarks.ViewModels.Commands
{
    internal sealed class InsertBookmarkCommand : AsyncRelayCommand<InsertBookmarkCommandPayload>, IInsertBookmarkCommand
    {
        private readonly IDocumentReferencesService _documentReferencesService;

        public InsertBookmarkCommand(IDocumentReferencesService documentReferencesService)
        {
            Ensure.That(documentReferencesService, nameof(documentReferencesService)).IsNotNull();

            _documentReferencesService = documentReferencesService;

            InitializeDelegates(DoInsertBookmark, null);
        }

        private void DoInsertBookmark(InsertBookmarkCommandPayload payload)
        {
            // The qualified name is needed because this class is also called InsertBookmarkCommand
            // and would otherwise shadow the service type.
            _documentReferencesService.Execute(new Bookmarks.Services.CommandsAndQueries.InsertBookmarkCommand(payload.DocumentId, payload.BookmarkName));
        }
    }

    internal struct InsertBookmarkCommandPayload
    {
        public InsertBookmarkCommandPayload(System.Guid documentId, string bookmarkName)
        {
            Ensure.Guid.IsNotEmpty(documentId, nameof(documentId));
            Ensure.String.IsNotNullOrWhiteSpace(bookmarkName, nameof(bookmarkName));

            DocumentId = documentId;
            BookmarkName = bookmarkName;
        }

        public string BookmarkName { get; }
        public System.Guid DocumentId { get; }
    }
}
