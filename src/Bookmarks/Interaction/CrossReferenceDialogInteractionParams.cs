/*
 * Carries the flag telling the cross-reference dialog to open with notes shown.
 */
using Common.Interaction;

namespace Bookmarks.Interaction
{
    internal sealed class CrossReferenceDialogInteractionParams : IInteractionParams
    {
        public bool DisplayNotesByDefault { get; set; }
    }
}
