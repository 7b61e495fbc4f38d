/*
 * Wraps deleting one bookmark as a UI command. A payload carries the document id, segment id and
 * bookmark name. Executing the command turns the payload into a service-layer delete command,
 * which the document references service runs. The payload constructor rejects empty ids and blank
 * names before anything reaches the service.
 */
using EnsureThat;
using Common.Commands;
using Bookmarks.Services;
using Bookmarks.Services.CommandsAndQueries;

namespace Bookmarks.ViewModels.Commands
{
    internal sealed class DeleteBookmarkCommand : AsyncRelayCommand<DeleteBookmarkCommandPayload>, IDeleteBookmarkCommand
    {
        private readonly IDocumentReferencesService _documentReferencesService;

        public DeleteBookmarkCommand(IDocumentReferencesService documentReferencesService)
        {
            Ensure.That(documentReferencesService, nameof(documentReferencesService)).IsNotNull();

            _documentReferencesService = documentReferencesService;

            InitializeDelegates(DoDeleteBookmark, null);
        }

        private void DoDeleteBookmark(DeleteBookmarkCommandPayload payload)
        {
            // The service type is fully qualified because this class is also named
            // DeleteBookmarkCommand, so the bare name would resolve to this class.
            _documentReferencesService.Execute(new Bookmarks.Services.CommandsAndQueries.DeleteBookmarkCommand(payload.DocumentId, payload.SegmentId, payload.BookmarkName));
        }
    }

    /// <summary>
    /// The checks run only in the constructor, so default(DeleteBookmarkCommandPayload) carries
    /// empty ids and a null name.
    /// </summary>
    internal struct DeleteBookmarkCommandPayload
    {
        public DeleteBookmarkCommandPayload(System.Guid documentId, System.Guid segmentId, string bookmarkName)
        {
            Ensure.Guid.IsNotEmpty(documentId, nameof(documentId));
            Ensure.Guid.IsNotEmpty(segmentId, nameof(segmentId));
            Ensure.String.IsNotNullOrWhiteSpace(bookmarkName, nameof(bookmarkName));

            DocumentId = documentId;
            SegmentId = segmentId;
            BookmarkName = bookmarkName;
        }

        public string BookmarkName { get; }
        public System.Guid DocumentId { get; }
        public System.Guid SegmentId { get; }
    }
}
