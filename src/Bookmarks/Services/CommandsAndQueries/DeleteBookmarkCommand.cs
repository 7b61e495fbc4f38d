/*
 * Immutable request naming a bookmark inside one segment of a document.
 */
using System;
using Common;
using EnsureThat;

namespace Bookmarks.Services.CommandsAndQueries
{
    internal sealed class DeleteBookmarkCommand : DocumentCommandBase
    {
        public DeleteBookmarkCommand(Guid documentId, Guid segmentId, string bookmarkName)
            : base(documentId)
        {
            // These checks throw before any property is assigned, so every instance has a
            // non-empty segment id and a non-blank bookmark name.
            Ensure.That(segmentId, nameof(segmentId)).IsNotEmpty();
            Ensure.That(bookmarkName, nameof(bookmarkName)).IsNotNullOrWhiteSpace();

            SegmentId = segmentId;
            BookmarkName = bookmarkName;
        }

        public Guid SegmentId { get; }
        public string BookmarkName { get; }
    }
}
