/*
 * Carries a note's name to the note-number dialog; the constructor throws on a null name, so
 * NoteName is never null.
 */
using Common.Interaction;
using EnsureThat;

namespace Bookmarks.Interaction
{
    internal sealed class InsertNoteNumberDialogInteractionParams : IInteractionParams
    {
        public InsertNoteNumberDialogInteractionParams(string noteName)
        {
            Ensure.That(noteName).IsNotNull();

            NoteName = noteName;
        }

        public string NoteName { get; }
    }
}
