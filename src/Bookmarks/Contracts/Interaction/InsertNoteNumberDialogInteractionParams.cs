/*
 * Parameters naming the note that the insert-note-number dialog works with.
 */
using Common.Interaction;
using EnsureThat;

namespace Bookmarks.Contracts.Interaction
{
    public class InsertNoteNumberDialogInteractionParams : IInteractionParams
    {
        public InsertNoteNumberDialogInteractionParams(string noteName)
        {
            // Throws on null, so NoteName is always set, though an empty string still passes.
            Ensure.That(noteName, nameof(noteName)).IsNotNull();
            NoteName = noteName;
        }

        public string NoteName { get; }
    }
}
