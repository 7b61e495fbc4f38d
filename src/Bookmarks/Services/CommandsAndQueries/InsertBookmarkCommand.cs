/*
 * Immutable command carrying a bookmark name. The constructor throws for a null, empty or
 * whitespace-only name, so every instance holds usable text.
 */
using System;
using Common;
using EnsureThat;

namespace Bookmarks.Services.CommandsAndQueries
{
    internal sealed class InsertBookmarkCommand : DocumentCommandBase
    {
        public InsertBookmarkCommand(Guid documentId, string bookmarkName)
            : base(documentId)
        {
            Ensure.That(bookmarkName, nameof(bookmarkName)).IsNotNullOrWhiteSpace();

            BookmarkName = bookmarkName;
        }
        
        public string BookmarkName { get; }
    }
}
