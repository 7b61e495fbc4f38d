/*
 * Immutable carrier of the footnote text that the footnote dialog's view model copies into its
 * Footnote property when the interaction starts.
 */
using Common.Interaction;

namespace GalveRia.TagFootnote
{
    public sealed class AddOrEditTagFootnoteDialogInteractionParams : IInteractionParams
    {
        public AddOrEditTagFootnoteDialogInteractionParams(string footnote)
        {
            Footnote = footnote;
        }

        public string Footnote { get; }
    }
}
