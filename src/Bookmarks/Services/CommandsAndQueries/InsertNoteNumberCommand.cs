/*
 * Immutable command carrying a note name. Blank names are rejected here because the handler trims
 * the name before turning it into a bookmark name.
 */
using System;
using Common;
using EnsureThat;

namespace Bookmarks.Services.CommandsAndQueries
{
    internal sealed class InsertNoteNumberCommand : DocumentCommandBase
    {
        public InsertNoteNumberCommand(Guid documentId, string noteName)
            : base(documentId)
        {
            Ensure.That(noteName, nameof(noteName)).IsNotNullOrWhiteSpace();

            NoteName = noteName;
        }

        public string NoteName { get; }
    }
}
